/*
 * A task-pane panel for editing data validation on the selected cells, laid out on three tabs:
 * criteria, input message and error alert. The combo boxes hold display texts from
 * SpreadsheetUiHelpers, which are parsed back into validation enums whenever they are read. Each
 * user edit passes an IsBusy check and then goes to HandleEvent. HandleEvent asks
 * GetFormulaControlInfo which operator, checkbox and formula controls apply to the chosen type and
 * operator, and it also sets the Apply and Clear buttons. ApplyChangesCore copies the iValidation
 * model into the controls. ApplyValue turns the controls into an apply or clear command for the
 * selection and stores in executed whether that command ran.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

/// <summary>
/// Task pane panel for editing cell validation.
/// </summary>
internal class ValidationPanel : OptionsPanelBase
{
	///////////////////////////////////////////////////////////////////////
	// Members
	///////////////////////////////////////////////////////////////////////
	ValidationModel iValidation;
	/// <summary>
	/// Holds the result of the last ExecuteCommand call made by ApplyValue. button_Click sets it to
	/// true before handling a click and restores the button states if it comes back false.
	/// </summary>
	bool executed;
	// Designer fields...
	private IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private TableLayoutPanel tableLayoutPanelInputMessage;
	private CheckBox checkBoxShowInputMessage;
	private Label labelInputTitle;
	private TextBox textBoxInputTitle;
	private Label labelInputMessage;
	private TextBox textBoxInputMessage;
	private TableLayoutPanel tableLayoutPanelErrorAlert;
	private CheckBox checkBoxShowError;
	private Label labelAlertStyle;
	private Label labelErrorTitle;
	private Label labelErrorMessage;
	private ComboBox comboBoxAlertStyle;
	private TextBox textBoxErrorTitle;
	private TextBox textBoxErrorMessage;
	private TabControl tabControlMain;
	private TabPage tabPageCriteria;
	private TabPage tabPageInputMessage;
	private TabPage tabPageErrorAlert;
	private TableLayoutPanel tableLayoutPanelCriteria;
	private Label labelType;
	private Label labelOperator;
	private Label labelFormula1;
	private Label labelFormula2;
	private TextBox textBoxFormula1;
	private TextBox textBoxFormula2;
	private ComboBox comboBoxType;
	private ComboBox comboBoxOperator;
	private TableLayoutPanel tableLayoutPanelCriteriaOptions;
	private CheckBox checkBoxIgnoreBlank;
	private CheckBox checkBoxInCellDropdown;
	private TableLayoutPanel tableLayoutPanelButtons;
	private Button buttonApply;
	private Button buttonClear;
	///////////////////////////////////////////////////////////////////////
	// Constructors, destructors etc...
	///////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Constructor...
	/// </summary>
	public ValidationPanel() : this(null) {}
	
	/// <summary>
	/// The three combo boxes are DropDownList style, so each item text loaded here must round-trip
	/// through the matching Parse helper used in ApplyValue and GetFormulaControlInfo. The visible
	/// drop-down height of each box is sized to its own item count.
	/// </summary>
	internal ValidationPanel(PanelContext site) : base(site)
	{
		this.InitializeComponent();
		// Starts empty; ApplyChangesCore reads its properties into the controls only when
		// ValidationDefined reports true for the host.
		iValidation = new ValidationModel();

		SpreadsheetUiHelpers.ReplaceListItems(comboBoxType, SpreadsheetUiHelpers.ValidationTypeTexts(SpreadsheetUiHelpers.ValidationTypeList));
		this.LimitDropDownItems(comboBoxType, SpreadsheetUiHelpers.ValidationTypeList.Length);

		SpreadsheetUiHelpers.ReplaceListItems(comboBoxOperator, SpreadsheetUiHelpers.ValidationOperatorTexts(SpreadsheetUiHelpers.ValidationOperatorList));
		this.LimitDropDownItems(comboBoxOperator, SpreadsheetUiHelpers.ValidationOperatorList.Length);

		SpreadsheetUiHelpers.ReplaceListItems(comboBoxAlertStyle, SpreadsheetUiHelpers.ValidationAlertStyleTexts(SpreadsheetUiHelpers.ValidationAlertStyleList));
		this.LimitDropDownItems(comboBoxAlertStyle, SpreadsheetUiHelpers.ValidationAlertStyleList.Length);
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tabControlMain = new System.Windows.Forms.TabControl();
        this.tabPageCriteria = new System.Windows.Forms.TabPage();
        this.tableLayoutPanelCriteria = new System.Windows.Forms.TableLayoutPanel();
        this.labelType = new System.Windows.Forms.Label();
        this.labelOperator = new System.Windows.Forms.Label();
        this.labelFormula1 = new System.Windows.Forms.Label();
        this.labelFormula2 = new System.Windows.Forms.Label();
        this.textBoxFormula1 = new System.Windows.Forms.TextBox();
        this.textBoxFormula2 = new System.Windows.Forms.TextBox();
        this.comboBoxType = new System.Windows.Forms.ComboBox();
        this.comboBoxOperator = new System.Windows.Forms.ComboBox();
        this.tableLayoutPanelCriteriaOptions = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxIgnoreBlank = new System.Windows.Forms.CheckBox();
        this.checkBoxInCellDropdown = new System.Windows.Forms.CheckBox();
        this.tabPageInputMessage = new System.Windows.Forms.TabPage();
        this.tableLayoutPanelInputMessage = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxShowInputMessage = new System.Windows.Forms.CheckBox();
        this.labelInputTitle = new System.Windows.Forms.Label();
        this.textBoxInputTitle = new System.Windows.Forms.TextBox();
        this.labelInputMessage = new System.Windows.Forms.Label();
        this.textBoxInputMessage = new System.Windows.Forms.TextBox();
        this.tabPageErrorAlert = new System.Windows.Forms.TabPage();
        this.tableLayoutPanelErrorAlert = new System.Windows.Forms.TableLayoutPanel();
        this.checkBoxShowError = new System.Windows.Forms.CheckBox();
        this.labelAlertStyle = new System.Windows.Forms.Label();
        this.comboBoxAlertStyle = new System.Windows.Forms.ComboBox();
        this.labelErrorTitle = new System.Windows.Forms.Label();
        this.textBoxErrorTitle = new System.Windows.Forms.TextBox();
        this.labelErrorMessage = new System.Windows.Forms.Label();
        this.textBoxErrorMessage = new System.Windows.Forms.TextBox();
        this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
        this.buttonApply = new System.Windows.Forms.Button();
        this.buttonClear = new System.Windows.Forms.Button();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tabControlMain.SuspendLayout();
        this.tabPageCriteria.SuspendLayout();
        this.tableLayoutPanelCriteria.SuspendLayout();
        this.tableLayoutPanelCriteriaOptions.SuspendLayout();
        this.tabPageInputMessage.SuspendLayout();
        this.tableLayoutPanelInputMessage.SuspendLayout();
        this.tabPageErrorAlert.SuspendLayout();
        this.tableLayoutPanelErrorAlert.SuspendLayout();
        this.tableLayoutPanelButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Controls.Add(this.tabControlMain, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 0, 1);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(380, 330);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelMain.RowCount = 2;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // tabControlMain
        // 
        this.tabControlMain.Controls.Add(this.tabPageCriteria);
        this.tabControlMain.Controls.Add(this.tabPageInputMessage);
        this.tabControlMain.Controls.Add(this.tabPageErrorAlert);
        this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabControlMain.Location = new System.Drawing.Point(11, 11);
        this.tabControlMain.Name = "tabControlMain";
        this.tabControlMain.SelectedIndex = 0;
        this.tabControlMain.Size = new System.Drawing.Size(458, 423);
        this.tabControlMain.TabIndex = 0;
        // 
        // tabPageCriteria
        // 
        this.tabPageCriteria.Controls.Add(this.tableLayoutPanelCriteria);
        this.tabPageCriteria.Location = new System.Drawing.Point(4, 22);
        this.tabPageCriteria.Name = "tabPageCriteria";
        this.tabPageCriteria.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageCriteria.Size = new System.Drawing.Size(450, 397);
        this.tabPageCriteria.TabIndex = 0;
        this.tabPageCriteria.Text = "Criteria";
        this.tabPageCriteria.UseVisualStyleBackColor = true;
        // 
        // tableLayoutPanelCriteria
        // 
        this.tableLayoutPanelCriteria.AutoSize = true;
        this.tableLayoutPanelCriteria.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelCriteria.ColumnCount = 2;
        this.tableLayoutPanelCriteria.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tableLayoutPanelCriteria.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelCriteria.Controls.Add(this.labelType, 0, 0);
        this.tableLayoutPanelCriteria.Controls.Add(this.labelOperator, 0, 3);
        this.tableLayoutPanelCriteria.Controls.Add(this.labelFormula1, 0, 6);
        this.tableLayoutPanelCriteria.Controls.Add(this.labelFormula2, 0, 9);
        this.tableLayoutPanelCriteria.Controls.Add(this.textBoxFormula1, 0, 7);
        this.tableLayoutPanelCriteria.Controls.Add(this.textBoxFormula2, 0, 10);
        this.tableLayoutPanelCriteria.Controls.Add(this.comboBoxType, 0, 1);
        this.tableLayoutPanelCriteria.Controls.Add(this.comboBoxOperator, 0, 4);
        this.tableLayoutPanelCriteria.Controls.Add(this.tableLayoutPanelCriteriaOptions, 1, 1);
        this.tableLayoutPanelCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelCriteria.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanelCriteria.Name = "tableLayoutPanelCriteria";
        this.tableLayoutPanelCriteria.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelCriteria.RowCount = 11;
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteria.Size = new System.Drawing.Size(444, 391);
        this.tableLayoutPanelCriteria.TabIndex = 0;
        // 
        // labelType
        // 
        this.labelType.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelType.AutoSize = true;
        this.labelType.Location = new System.Drawing.Point(11, 8);
        this.labelType.Name = "labelType";
        this.labelType.Size = new System.Drawing.Size(34, 13);
        this.labelType.TabIndex = 0;
        this.labelType.Text = "&Type:";
        // 
        // labelOperator
        // 
        this.labelOperator.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelOperator.AutoSize = true;
        this.labelOperator.Location = new System.Drawing.Point(11, 53);
        this.labelOperator.Name = "labelOperator";
        this.labelOperator.Size = new System.Drawing.Size(51, 13);
        this.labelOperator.TabIndex = 2;
        this.labelOperator.Text = "&Operator:";
        // 
        // labelFormula1
        // 
        this.labelFormula1.AutoSize = true;
        this.tableLayoutPanelCriteria.SetColumnSpan(this.labelFormula1, 2);
        this.labelFormula1.Location = new System.Drawing.Point(11, 103);
        this.labelFormula1.Name = "labelFormula1";
        this.labelFormula1.Size = new System.Drawing.Size(70, 13);
        this.labelFormula1.TabIndex = 4;
        this.labelFormula1.Text = "Formula One:";
        // 
        // labelFormula2
        // 
        this.labelFormula2.AutoSize = true;
        this.tableLayoutPanelCriteria.SetColumnSpan(this.labelFormula2, 2);
        this.labelFormula2.Location = new System.Drawing.Point(11, 147);
        this.labelFormula2.Name = "labelFormula2";
        this.labelFormula2.Size = new System.Drawing.Size(71, 13);
        this.labelFormula2.TabIndex = 6;
        this.labelFormula2.Text = "Formula Two:";
        // 
        // textBoxFormula1
        // 
        this.tableLayoutPanelCriteria.SetColumnSpan(this.textBoxFormula1, 2);
        this.textBoxFormula1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxFormula1.Location = new System.Drawing.Point(11, 119);
        this.textBoxFormula1.Name = "textBoxFormula1";
        this.textBoxFormula1.Size = new System.Drawing.Size(422, 20);
        this.textBoxFormula1.TabIndex = 5;
        this.textBoxFormula1.TextChanged += new System.EventHandler(this.something_Changed);
        // 
        // textBoxFormula2
        // 
        this.tableLayoutPanelCriteria.SetColumnSpan(this.textBoxFormula2, 2);
        this.textBoxFormula2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxFormula2.Location = new System.Drawing.Point(11, 163);
        this.textBoxFormula2.Name = "textBoxFormula2";
        this.textBoxFormula2.Size = new System.Drawing.Size(422, 20);
        this.textBoxFormula2.TabIndex = 7;
        this.textBoxFormula2.TextChanged += new System.EventHandler(this.something_Changed);
        // 
        // comboBoxType
        // 
        this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxType.FormattingEnabled = true;
        this.comboBoxType.Location = new System.Drawing.Point(11, 24);
        this.comboBoxType.Name = "comboBoxType";
        this.comboBoxType.Size = new System.Drawing.Size(160, 21);
        this.comboBoxType.TabIndex = 1;
        this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
        // 
        // comboBoxOperator
        // 
        this.comboBoxOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxOperator.FormattingEnabled = true;
        this.comboBoxOperator.Location = new System.Drawing.Point(11, 69);
        this.comboBoxOperator.Name = "comboBoxOperator";
        this.comboBoxOperator.Size = new System.Drawing.Size(160, 21);
        this.comboBoxOperator.TabIndex = 3;
        this.comboBoxOperator.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
        // 
        // tableLayoutPanelCriteriaOptions
        // 
        this.tableLayoutPanelCriteriaOptions.AutoSize = true;
        this.tableLayoutPanelCriteriaOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelCriteriaOptions.ColumnCount = 2;
        this.tableLayoutPanelCriteriaOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tableLayoutPanelCriteriaOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelCriteriaOptions.Controls.Add(this.checkBoxIgnoreBlank, 1, 0);
        this.tableLayoutPanelCriteriaOptions.Controls.Add(this.checkBoxInCellDropdown, 1, 1);
        this.tableLayoutPanelCriteriaOptions.Location = new System.Drawing.Point(177, 24);
        this.tableLayoutPanelCriteriaOptions.Name = "tableLayoutPanelCriteriaOptions";
        this.tableLayoutPanelCriteriaOptions.RowCount = 2;
        this.tableLayoutPanelCriteria.SetRowSpan(this.tableLayoutPanelCriteriaOptions, 4);
        this.tableLayoutPanelCriteriaOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteriaOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelCriteriaOptions.Size = new System.Drawing.Size(130, 46);
        this.tableLayoutPanelCriteriaOptions.TabIndex = 8;
        // 
        // checkBoxIgnoreBlank
        // 
        this.checkBoxIgnoreBlank.AutoSize = true;
        this.checkBoxIgnoreBlank.Location = new System.Drawing.Point(23, 3);
        this.checkBoxIgnoreBlank.Name = "checkBoxIgnoreBlank";
        this.checkBoxIgnoreBlank.Size = new System.Drawing.Size(85, 17);
        this.checkBoxIgnoreBlank.TabIndex = 0;
        this.checkBoxIgnoreBlank.Text = "Ignore &blank";
        this.checkBoxIgnoreBlank.UseVisualStyleBackColor = true;
        this.checkBoxIgnoreBlank.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
        // 
        // checkBoxInCellDropdown
        // 
        this.checkBoxInCellDropdown.AutoSize = true;
        this.checkBoxInCellDropdown.Location = new System.Drawing.Point(23, 26);
        this.checkBoxInCellDropdown.Name = "checkBoxInCellDropdown";
        this.checkBoxInCellDropdown.Size = new System.Drawing.Size(104, 17);
        this.checkBoxInCellDropdown.TabIndex = 1;
        this.checkBoxInCellDropdown.Text = "&In-cell dropdown";
        this.checkBoxInCellDropdown.UseVisualStyleBackColor = true;
        this.checkBoxInCellDropdown.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
        // 
        // tabPageInputMessage
        // 
        this.tabPageInputMessage.Controls.Add(this.tableLayoutPanelInputMessage);
        this.tabPageInputMessage.Location = new System.Drawing.Point(4, 22);
        this.tabPageInputMessage.Name = "tabPageInputMessage";
        this.tabPageInputMessage.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageInputMessage.Size = new System.Drawing.Size(450, 397);
        this.tabPageInputMessage.TabIndex = 1;
        this.tabPageInputMessage.Text = "Input Message";
        this.tabPageInputMessage.UseVisualStyleBackColor = true;
        // 
        // tableLayoutPanelInputMessage
        // 
        this.tableLayoutPanelInputMessage.AutoSize = true;
        this.tableLayoutPanelInputMessage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelInputMessage.ColumnCount = 1;
        this.tableLayoutPanelInputMessage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelInputMessage.Controls.Add(this.checkBoxShowInputMessage, 0, 0);
        this.tableLayoutPanelInputMessage.Controls.Add(this.labelInputTitle, 0, 2);
        this.tableLayoutPanelInputMessage.Controls.Add(this.textBoxInputTitle, 0, 3);
        this.tableLayoutPanelInputMessage.Controls.Add(this.labelInputMessage, 0, 5);
        this.tableLayoutPanelInputMessage.Controls.Add(this.textBoxInputMessage, 0, 6);
        this.tableLayoutPanelInputMessage.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelInputMessage.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanelInputMessage.Name = "tableLayoutPanelInputMessage";
        this.tableLayoutPanelInputMessage.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelInputMessage.RowCount = 7;
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelInputMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelInputMessage.Size = new System.Drawing.Size(444, 391);
        this.tableLayoutPanelInputMessage.TabIndex = 0;
        // 
        // checkBoxShowInputMessage
        // 
        this.checkBoxShowInputMessage.AutoSize = true;
        this.checkBoxShowInputMessage.Location = new System.Drawing.Point(11, 11);
        this.checkBoxShowInputMessage.Name = "checkBoxShowInputMessage";
        this.checkBoxShowInputMessage.Size = new System.Drawing.Size(214, 17);
        this.checkBoxShowInputMessage.TabIndex = 0;
        this.checkBoxShowInputMessage.Text = "&Show input message when cell is active";
        this.checkBoxShowInputMessage.UseVisualStyleBackColor = true;
        this.checkBoxShowInputMessage.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
        // 
        // labelInputTitle
        // 
        this.labelInputTitle.AutoSize = true;
        this.labelInputTitle.Location = new System.Drawing.Point(11, 41);
        this.labelInputTitle.Name = "labelInputTitle";
        this.labelInputTitle.Size = new System.Drawing.Size(30, 13);
        this.labelInputTitle.TabIndex = 1;
        this.labelInputTitle.Text = "&Title:";
        // 
        // textBoxInputTitle
        // 
        this.textBoxInputTitle.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxInputTitle.Location = new System.Drawing.Point(11, 57);
        this.textBoxInputTitle.Name = "textBoxInputTitle";
        this.textBoxInputTitle.Size = new System.Drawing.Size(422, 20);
        this.textBoxInputTitle.TabIndex = 2;
        this.textBoxInputTitle.TextChanged += new System.EventHandler(this.something_Changed);
        // 
        // labelInputMessage
        // 
        this.labelInputMessage.AutoSize = true;
        this.labelInputMessage.Location = new System.Drawing.Point(11, 85);
        this.labelInputMessage.Name = "labelInputMessage";
        this.labelInputMessage.Size = new System.Drawing.Size(50, 13);
        this.labelInputMessage.TabIndex = 3;
        this.labelInputMessage.Text = "&Message";
        // 
        // textBoxInputMessage
        // 
        this.textBoxInputMessage.AcceptsReturn = true;
        this.textBoxInputMessage.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxInputMessage.Location = new System.Drawing.Point(11, 101);
        this.textBoxInputMessage.Multiline = true;
        this.textBoxInputMessage.Name = "textBoxInputMessage";
        this.textBoxInputMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBoxInputMessage.Size = new System.Drawing.Size(422, 279);
        this.textBoxInputMessage.TabIndex = 4;
        this.textBoxInputMessage.TextChanged += new System.EventHandler(this.something_Changed);
        // 
        // tabPageErrorAlert
        // 
        this.tabPageErrorAlert.Controls.Add(this.tableLayoutPanelErrorAlert);
        this.tabPageErrorAlert.Location = new System.Drawing.Point(4, 22);
        this.tabPageErrorAlert.Name = "tabPageErrorAlert";
        this.tabPageErrorAlert.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageErrorAlert.Size = new System.Drawing.Size(450, 397);
        this.tabPageErrorAlert.TabIndex = 2;
        this.tabPageErrorAlert.Text = "Error Alert";
        this.tabPageErrorAlert.UseVisualStyleBackColor = true;
        // 
        // tableLayoutPanelErrorAlert
        // 
        this.tableLayoutPanelErrorAlert.AutoSize = true;
        this.tableLayoutPanelErrorAlert.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelErrorAlert.ColumnCount = 2;
        this.tableLayoutPanelErrorAlert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tableLayoutPanelErrorAlert.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelErrorAlert.Controls.Add(this.checkBoxShowError, 0, 0);
        this.tableLayoutPanelErrorAlert.Controls.Add(this.labelAlertStyle, 0, 2);
        this.tableLayoutPanelErrorAlert.Controls.Add(this.comboBoxAlertStyle, 1, 2);
        this.tableLayoutPanelErrorAlert.Controls.Add(this.labelErrorTitle, 0, 4);
        this.tableLayoutPanelErrorAlert.Controls.Add(this.textBoxErrorTitle, 0, 5);
        this.tableLayoutPanelErrorAlert.Controls.Add(this.labelErrorMessage, 0, 7);
        this.tableLayoutPanelErrorAlert.Controls.Add(this.textBoxErrorMessage, 0, 8);
        this.tableLayoutPanelErrorAlert.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelErrorAlert.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanelErrorAlert.Name = "tableLayoutPanelErrorAlert";
        this.tableLayoutPanelErrorAlert.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelErrorAlert.RowCount = 9;
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelErrorAlert.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelErrorAlert.Size = new System.Drawing.Size(444, 391);
        this.tableLayoutPanelErrorAlert.TabIndex = 0;
        // 
        // checkBoxShowError
        // 
        this.checkBoxShowError.AutoSize = true;
        this.tableLayoutPanelErrorAlert.SetColumnSpan(this.checkBoxShowError, 2);
        this.checkBoxShowError.Location = new System.Drawing.Point(11, 11);
        this.checkBoxShowError.Name = "checkBoxShowError";
        this.checkBoxShowError.Size = new System.Drawing.Size(198, 17);
        this.checkBoxShowError.TabIndex = 0;
        this.checkBoxShowError.Text = "&Show error alert when validation fails";
        this.checkBoxShowError.UseVisualStyleBackColor = true;
        this.checkBoxShowError.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
        // 
        // labelAlertStyle
        // 
        this.labelAlertStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelAlertStyle.AutoSize = true;
        this.labelAlertStyle.Location = new System.Drawing.Point(11, 48);
        this.labelAlertStyle.Name = "labelAlertStyle";
        this.labelAlertStyle.Size = new System.Drawing.Size(55, 13);
        this.labelAlertStyle.TabIndex = 1;
        this.labelAlertStyle.Text = "Al&ert style:";
        // 
        // comboBoxAlertStyle
        // 
        this.comboBoxAlertStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxAlertStyle.FormattingEnabled = true;
        this.comboBoxAlertStyle.Location = new System.Drawing.Point(72, 44);
        this.comboBoxAlertStyle.Name = "comboBoxAlertStyle";
        this.comboBoxAlertStyle.Size = new System.Drawing.Size(137, 21);
        this.comboBoxAlertStyle.TabIndex = 2;
        this.comboBoxAlertStyle.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
        // 
        // labelErrorTitle
        // 
        this.labelErrorTitle.AutoSize = true;
        this.tableLayoutPanelErrorAlert.SetColumnSpan(this.labelErrorTitle, 2);
        this.labelErrorTitle.Location = new System.Drawing.Point(11, 78);
        this.labelErrorTitle.Name = "labelErrorTitle";
        this.labelErrorTitle.Size = new System.Drawing.Size(30, 13);
        this.labelErrorTitle.TabIndex = 3;
        this.labelErrorTitle.Text = "&Title:";
        // 
        // textBoxErrorTitle
        // 
        this.tableLayoutPanelErrorAlert.SetColumnSpan(this.textBoxErrorTitle, 2);
        this.textBoxErrorTitle.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxErrorTitle.Location = new System.Drawing.Point(11, 94);
        this.textBoxErrorTitle.Name = "textBoxErrorTitle";
        this.textBoxErrorTitle.Size = new System.Drawing.Size(422, 20);
        this.textBoxErrorTitle.TabIndex = 4;
        this.textBoxErrorTitle.TextChanged += new System.EventHandler(this.something_Changed);
        // 
        // labelErrorMessage
        // 
        this.labelErrorMessage.AutoSize = true;
        this.tableLayoutPanelErrorAlert.SetColumnSpan(this.labelErrorMessage, 2);
        this.labelErrorMessage.Location = new System.Drawing.Point(11, 122);
        this.labelErrorMessage.Name = "labelErrorMessage";
        this.labelErrorMessage.Size = new System.Drawing.Size(53, 13);
        this.labelErrorMessage.TabIndex = 5;
        this.labelErrorMessage.Text = "&Message:";
        // 
        // textBoxErrorMessage
        // 
        this.textBoxErrorMessage.AcceptsReturn = true;
        this.tableLayoutPanelErrorAlert.SetColumnSpan(this.textBoxErrorMessage, 2);
        this.textBoxErrorMessage.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBoxErrorMessage.Location = new System.Drawing.Point(11, 138);
        this.textBoxErrorMessage.Multiline = true;
        this.textBoxErrorMessage.Name = "textBoxErrorMessage";
        this.textBoxErrorMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBoxErrorMessage.Size = new System.Drawing.Size(422, 242);
        this.textBoxErrorMessage.TabIndex = 6;
        this.textBoxErrorMessage.TextChanged += new System.EventHandler(this.something_Changed);
        // 
        // tableLayoutPanelButtons
        // 
        this.tableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.tableLayoutPanelButtons.AutoSize = true;
        this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelButtons.ColumnCount = 2;
        this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tableLayoutPanelButtons.Controls.Add(this.buttonApply, 0, 0);
        this.tableLayoutPanelButtons.Controls.Add(this.buttonClear, 1, 0);
        this.tableLayoutPanelButtons.Location = new System.Drawing.Point(307, 440);
        this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
        this.tableLayoutPanelButtons.RowCount = 1;
        this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelButtons.Size = new System.Drawing.Size(162, 29);
        this.tableLayoutPanelButtons.TabIndex = 1;
        // 
        // buttonApply
        // 
        this.buttonApply.AutoSize = true;
        this.buttonApply.Location = new System.Drawing.Point(3, 3);
        this.buttonApply.MinimumSize = new System.Drawing.Size(75, 0);
        this.buttonApply.Name = "buttonApply";
        this.buttonApply.Size = new System.Drawing.Size(75, 23);
        this.buttonApply.TabIndex = 0;
        this.buttonApply.Text = "&Apply";
        this.buttonApply.UseVisualStyleBackColor = true;
        this.buttonApply.Click += new System.EventHandler(this.button_Click);
        // 
        // buttonClear
        // 
        this.buttonClear.AutoSize = true;
        this.buttonClear.Location = new System.Drawing.Point(84, 3);
        this.buttonClear.MinimumSize = new System.Drawing.Size(75, 0);
        this.buttonClear.Name = "buttonClear";
        this.buttonClear.Size = new System.Drawing.Size(75, 23);
        this.buttonClear.TabIndex = 1;
        this.buttonClear.Text = "&Clear";
        this.buttonClear.UseVisualStyleBackColor = true;
        this.buttonClear.Click += new System.EventHandler(this.button_Click);
        // 
        // PanelValidation
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelValidation";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tabControlMain.ResumeLayout(false);
        this.tabPageCriteria.ResumeLayout(false);
        this.tabPageCriteria.PerformLayout();
        this.tableLayoutPanelCriteria.ResumeLayout(false);
        this.tableLayoutPanelCriteria.PerformLayout();
        this.tableLayoutPanelCriteriaOptions.ResumeLayout(false);
        this.tableLayoutPanelCriteriaOptions.PerformLayout();
        this.tabPageInputMessage.ResumeLayout(false);
        this.tabPageInputMessage.PerformLayout();
        this.tableLayoutPanelInputMessage.ResumeLayout(false);
        this.tableLayoutPanelInputMessage.PerformLayout();
        this.tabPageErrorAlert.ResumeLayout(false);
        this.tabPageErrorAlert.PerformLayout();
        this.tableLayoutPanelErrorAlert.ResumeLayout(false);
        this.tableLayoutPanelErrorAlert.PerformLayout();
        this.tableLayoutPanelButtons.ResumeLayout(false);
        this.tableLayoutPanelButtons.PerformLayout();
        this.ResumeLayout(false);
    }
	#endregion
	
	/// <summary>
	/// Releases the designer component container only on an explicit dispose, then passes the call
	/// to the base class.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	///////////////////////////////////////////////////////////////////////
	// Overrides...
	///////////////////////////////////////////////////////////////////////
	internal override void RefreshEnabled()
	{
		// Disable this panel if the worksheet is protected...
		this.Enabled = this.GetValidator().CanFormatCells;
		// Recomputes enabled states with enableInvoke false. Apply therefore stays disabled when
		// the selection already has a validation defined, until the user edits something.
		if (this.Enabled)
			this.HandleEvent(false);
	}

	internal override void ApplyChangesCore()
	{
		// When this returns false, the controls are left unchanged. When it returns true, every
		// combo box, checkbox and text box is overwritten from the model.
		if (iValidation.ValidationDefined(this.GetHost()))
		{
			comboBoxType.Text = SpreadsheetUiHelpers.ValidationTypeText(iValidation.Type);
			comboBoxOperator.Text = SpreadsheetUiHelpers.ValidationOperatorText(iValidation.Operator);
			comboBoxAlertStyle.Text = SpreadsheetUiHelpers.ValidationAlertStyleText(iValidation.AlertStyle);
			// All four checkboxes receive the same two trailing true arguments, so the model's
			// flag is the only value that differs between them.
			SpreadsheetUiHelpers.ApplyCheckBoxState(checkBoxIgnoreBlank, iValidation.IgnoreBlank, true, true);
			SpreadsheetUiHelpers.ApplyCheckBoxState(checkBoxInCellDropdown, iValidation.InCellDropdown, true, true);
			SpreadsheetUiHelpers.ApplyCheckBoxState(checkBoxShowInputMessage, iValidation.ShowInput, true, true);
			SpreadsheetUiHelpers.ApplyCheckBoxState(checkBoxShowError, iValidation.ShowError, true, true);
			textBoxFormula1.Text = iValidation.Formula1;
			textBoxFormula2.Text = iValidation.Formula2;
			textBoxInputTitle.Text = iValidation.InputTitle;
			textBoxInputMessage.Text = iValidation.InputMessage;
			textBoxErrorTitle.Text = iValidation.ErrorTitle;
			textBoxErrorMessage.Text = iValidation.ErrorMessage;
		}
	}

	internal override void ApplyValue(object sender)
	{
		if (this.ActiveUnprotectedWorksheetContentExists)
		{
			// The Clear button takes the other branch and removes validation from the selection.
			// Every other sender builds a full validation from the current control values.
			if (sender != buttonClear)
			{
				ValidationType type = SpreadsheetUiHelpers.ParseValidationType(comboBoxType.Text);
				ValidationAlertStyle alertStyle = SpreadsheetUiHelpers.ParseValidationAlertStyle(comboBoxAlertStyle.Text);
				ValidationOperator op = SpreadsheetUiHelpers.ParseValidationOperator(comboBoxOperator.Text);
				bool enableOp, enableIgnoreBlank, enableInCellDropdown, showFormula1, showFormula2;
				string formula1Text, formula2Text;
				this.GetFormulaControlInfo(out enableOp, out enableIgnoreBlank, out enableInCellDropdown, out showFormula1, out showFormula2, out formula1Text, out formula2Text);
				// A hidden formula box gives null instead of its text. For example, after
				// switching from Between to Greater, any old maximum left in the second box is not
				// sent.
				string formula1 = showFormula1 ? textBoxFormula1.Text : null;
				string formula2 = showFormula2 ? textBoxFormula2.Text : null;
				// The command carries its own ValidationModel. It is filled field by field from
				// the controls, and iValidation is not changed here.
				CellCommands.ApplyValidationCommand command = new CellCommands.ApplyValidationCommand(this.SelectionRange);
				ValidationModel v = command.Validation;
				v.Type = type;
				v.AlertStyle = alertStyle;
				v.Operator = op;
				v.Formula1 = formula1;
				v.Formula2 = formula2;
				v.InputTitle = textBoxInputTitle.Text;
				v.InputMessage = textBoxInputMessage.Text;
				v.ErrorTitle = textBoxErrorTitle.Text;
				v.ErrorMessage = textBoxErrorMessage.Text;
				v.InCellDropdown = checkBoxInCellDropdown.Checked;
				v.IgnoreBlank = checkBoxIgnoreBlank.Checked;
				v.ShowInput = checkBoxShowInputMessage.Checked;
				v.ShowError = checkBoxShowError.Checked;
				executed = this.ExecuteCommand(command);
			}
			else // Sender was the "buttonClear" button...
			{
				CellCommands.ClearValidationCommand command = new CellCommands.ClearValidationCommand(this.SelectionRange);
				executed = this.ExecuteCommand(command);
			}
		}
	}

	/// <summary>
	/// Apply is returned as the default button, so pressing Enter in the pane targets it.
	/// </summary>
	internal override IButtonControl GetDefaultButton() { return buttonApply; }

	internal override PanelKind GetPanelMode() { return PanelKind.Validation; }

	internal override string GetTitle()
	{
		return "Use the Apply or Clear buttons to update validation";
	}
	#region Event Handlers...
	/// <summary>
	/// The Enabled states are captured before HandleChange runs. If ApplyValue then records a
	/// failed command, both buttons go back to how they were, instead of keeping whatever state the
	/// handling left them in.
	/// </summary>
	private void button_Click(object sender, EventArgs e)
	{
		bool applyEnabled = buttonApply.Enabled;
		bool clearEnabled = buttonClear.Enabled;
		// Set to true in advance so that it only reads false after a command actually fails.
		// ApplyValue is the only code in this class that writes false to this field.
		executed = true;
		this.HandleChange(sender);
		if (!executed)
		{
			buttonClear.Enabled = clearEnabled;
			buttonApply.Enabled = applyEnabled;
		}
	}

	private void checkBox_CheckedChanged(object sender, EventArgs e)
	{
		// While IsBusy reports true, the change is ignored, so control updates made inside an
		// operation do not start another HandleEvent pass.
		if (this.IsBusy())
			return;
		// Passing true marks this as a user edit, which keeps Apply enabled whatever validation
		// the selection already has.
		this.HandleEvent(true);
	}

	private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (this.IsBusy())
			return;
		this.HandleEvent(true);
	}

	private void something_Changed(object sender, EventArgs e)
	{
		if (this.IsBusy())
			return;
		this.HandleEvent(true);
	}
	#endregion
	#region Private Helpers...
	/// <summary>
	/// Each of these properties queries GetValidator() on every access, so it reflects the
	/// validator's state at the moment it is read, not when the panel was built.
	/// </summary>
	private IRange ActiveCell { get { return this.GetValidator().ActiveCell; } }

	private bool ActiveUnprotectedWorksheetContentExists { get { return this.GetValidator().ConfirmResult; } }

	private IRange SelectionRange { get { return this.GetValidator().RangeSelection; } }

	private void HandleEvent(bool enableInvoke)
	{
		// The try/finally makes sure EndOperation runs even if reading the selection throws, so a
		// BeginOperation is never left without its matching end.
		BeginOperation();
		try
		{
			bool enableOp, enableIgnoreBlank, enableInCellDropdown, showFormula1, showFormula2;
			string formula1Text, formula2Text;
			this.GetFormulaControlInfo(out enableOp, out enableIgnoreBlank, out enableInCellDropdown, out showFormula1, out showFormula2, out formula1Text, out formula2Text);
			// The input-message and error-alert fields are enabled or greyed out only by their own
			// Show checkbox, not by the validation type.
			bool enableInputMessages = checkBoxShowInputMessage.Checked;
			bool enableErrorAlerts = checkBoxShowError.Checked;
			// Update formula controls' Text, Visibility and Enabled status...
			labelOperator.Enabled = enableOp;
			comboBoxOperator.Enabled = enableOp;
			labelFormula1.Text = formula1Text;
			labelFormula1.Visible = showFormula1;
			textBoxFormula1.Visible = showFormula1;
			labelFormula2.Text = formula2Text;
			labelFormula2.Visible = showFormula2;
			textBoxFormula2.Visible = showFormula2;
			// Update checkbox enable...
			checkBoxIgnoreBlank.Enabled = enableIgnoreBlank;
			checkBoxInCellDropdown.Enabled = enableInCellDropdown;
			// Update input message controls...
			labelInputTitle.Enabled = enableInputMessages;
			textBoxInputTitle.Enabled = enableInputMessages;
			labelInputMessage.Enabled = enableInputMessages;
			textBoxInputMessage.Enabled = enableInputMessages;
			// Update error alert controls...
			labelAlertStyle.Enabled = enableErrorAlerts;
			comboBoxAlertStyle.Enabled = enableErrorAlerts;
			labelErrorTitle.Enabled = enableErrorAlerts;
			textBoxErrorTitle.Enabled = enableErrorAlerts;
			labelErrorMessage.Enabled = enableErrorAlerts;
			textBoxErrorMessage.Enabled = enableErrorAlerts;
			// Update Apply/Clear buttons based on the selection and current controls...
			buttonApply.Enabled = enableInvoke || !this.SelectionRange.ValidationDefined;
			buttonClear.Enabled = this.SelectionRange.HasValidation;
		}
		finally
		{
			EndOperation();
		}
	}

	private void GetFormulaControlInfo(out bool enableOp, out bool enableIgnoreBlank, out bool enableInCellDropdown, out bool showFormula1, out bool showFormula2, out string formula1Text, out string formula2Text)
	{
		ValidationType type = SpreadsheetUiHelpers.ParseValidationType(comboBoxType.Text);
		ValidationOperator op = SpreadsheetUiHelpers.ParseValidationOperator(comboBoxOperator.Text);
		// Update formula controls' Text, Visibility and Enabled status...
		enableOp = true;
		enableIgnoreBlank = true;
		enableInCellDropdown = false;
		formula1Text = "";
		formula2Text = "";
		switch (type)
		{
			// InputOnly and any type the parser does not recognise disable the operator and
			// ignore-blank. They leave both labels empty, so neither formula field is shown.
			case ValidationType.InputOnly:
			default:
				enableOp = false;
				enableIgnoreBlank = false;
				break;
			case ValidationType.WholeNumber:
			case ValidationType.Decimal:
			case ValidationType.TextLength:
				// Between-style operators, including Default and any unrecognised value, show two
				// labelled bounds. Single-value comparisons label only the first field and leave
				// the second hidden.
				switch (op)
				{
					case ValidationOperator.Default:
					case ValidationOperator.NotBetween:
					default:
						formula1Text = "&Minimum:";
						formula2Text = "Ma&ximum:";
						break;
					case ValidationOperator.Equal:
					case ValidationOperator.NotEqual:
					case ValidationOperator.Greater:
					case ValidationOperator.Less:
					case ValidationOperator.GreaterEqual:
					case ValidationOperator.LessEqual:
						formula1Text = "&Value:";
						break;
				}
				break;
			// A list uses one source field and no operator. It is the only type that enables the
			// in-cell dropdown checkbox.
			case ValidationType.List:
				enableOp = false;
				formula1Text = "Input &source:";
				enableInCellDropdown = true;
				break;
			case ValidationType.Date:
				switch (op)
				{
					case ValidationOperator.Default:
					case ValidationOperator.NotBetween:
					default:
						formula1Text = "B&egin date:";
						formula2Text = "E&nd date:";
						break;
					case ValidationOperator.Equal:
					case ValidationOperator.NotEqual:
					case ValidationOperator.Greater:
					case ValidationOperator.Less:
					case ValidationOperator.GreaterEqual:
					case ValidationOperator.LessEqual:
						formula1Text = "&Date:";
						break;
				}
				break;
			case ValidationType.Time:
				switch (op)
				{
					case ValidationOperator.Default:
					case ValidationOperator.NotBetween:
					default:
						formula1Text = "B&egin time:";
						formula2Text = "E&nd time:";
						break;
					case ValidationOperator.Equal:
					case ValidationOperator.NotEqual:
					case ValidationOperator.Greater:
					case ValidationOperator.Less:
					case ValidationOperator.GreaterEqual:
					case ValidationOperator.LessEqual:
						formula1Text = "Ti&me:";
						break;
				}
				break;
			// A custom type takes one formula and no operator, and it keeps ignore-blank enabled.
			case ValidationType.Custom:
				enableOp = false;
				formula1Text = "&Formula:";
				break;
		}
		// Visibility follows from whether a label was assigned. For example, Date with Greater
		// gives "&Date:" and an empty second label, so showFormula1 is true and showFormula2 is
		// false. The ampersand marks the access-key letter in the label.
		showFormula1 = (formula1Text.Length > 0);
		showFormula2 = (formula2Text.Length > 0);
	}
	#endregion
}
