/*
 * Paste Special dialog. Radio buttons pick what to paste, a combo box picks an arithmetic
 * operation, and two check boxes set skip-blanks and transpose. The base class drives it through
 * overrides: InitEx resets the choices, ValidateUIStateEx enables the controls only while the
 * active validator has a workbook, and SetEx turns the controls into a PasteType and
 * PasteOperation and calls PasteSpecial on the active window. OK and Paste both go through
 * SetValues. The form's location is bound to a saved setting, so it reopens where it was last
 * left.
 */
namespace RENNOTIA.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	internal class PasteSpecialDialog : DialogFormBase
	{
// Dispose of resources.
		protected override void 			Dispose(bool 		disposing)
		{
			// Clean up any resources being used.
			if (disposing == true)
				{
				// InitializeComponent never assigns components, so this null check is what keeps
				// Dispose from throwing.
				if (components != null)
					components.Dispose();
				}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
/// <summary>
/// Required designer variable.
/// </summary>
	private IContainer 					components;

	private TableLayoutPanel 			tableLayoutPanelMain;
	private TableLayoutPanel 			tableLayoutPanelType;
	/// <summary>
	/// The ten radio buttons share one panel, so checking one clears the others; they sit in a
	/// five-row grid whose middle 15-pixel column is only a spacer.
	/// </summary>
	private RadioButton 				radioButtonPasteAll;
	private RadioButton 				radioButtonPasteValues;
	private RadioButton 				radioButtonPasteFormulas;
	private RadioButton 				radioButtonPasteFormats;
	private RadioButton 				radioButtonPasteColumnWidths;
	private RadioButton 				radioButtonPasteAllExceptBorders;
	private RadioButton 				radioButtonPasteValuesNumberFormats;
	private RadioButton 				radioButtonPasteFormulasNumberFormats;
	private LineLabel 					lineLabelPasteType;
	private TableLayoutPanel 			tableLayoutPanelOptions;
	private CheckBox 					checkBoxSkipBlanks;
	private CheckBox 					checkBoxTranspose;
	private TableLayoutPanel 			tableLayoutPanelButtons;
	private Button 						buttonPaste;
	private Button 						buttonOK;
	private Button 						buttonClose;
	private TableLayoutPanel 			tableLayoutPanelOperation;
	private Label 						labelOperation;
	/// <summary>
	/// The item order in InitializeComponent (None, Add, Subtract, Multiply, Divide) must stay in
	/// step with the index switch in SelectedPasteOperation.
	/// </summary>
	private ComboBox 					comboBoxOperation;
	private LineLabel 					lineLabelOtherOptions;
	private RadioButton 				radioButtonPasteComments;
	private RadioButton 				radioButtonPasteValidation;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
this.tableLayoutPanelType = new System.Windows.Forms.TableLayoutPanel();
this.radioButtonPasteAll = new System.Windows.Forms.RadioButton();
this.radioButtonPasteValues = new System.Windows.Forms.RadioButton();
this.radioButtonPasteFormulas = new System.Windows.Forms.RadioButton();
this.radioButtonPasteFormats = new System.Windows.Forms.RadioButton();
this.radioButtonPasteAllExceptBorders = new System.Windows.Forms.RadioButton();
this.radioButtonPasteColumnWidths = new System.Windows.Forms.RadioButton();
this.radioButtonPasteValuesNumberFormats = new System.Windows.Forms.RadioButton();
this.radioButtonPasteFormulasNumberFormats = new System.Windows.Forms.RadioButton();
this.radioButtonPasteComments = new System.Windows.Forms.RadioButton();
this.radioButtonPasteValidation = new System.Windows.Forms.RadioButton();
this.lineLabelPasteType = new LineLabel();
this.lineLabelOtherOptions = new LineLabel();
this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
this.checkBoxSkipBlanks = new System.Windows.Forms.CheckBox();
this.checkBoxTranspose = new System.Windows.Forms.CheckBox();
this.tableLayoutPanelOperation = new System.Windows.Forms.TableLayoutPanel();
this.labelOperation = new System.Windows.Forms.Label();
this.comboBoxOperation = new System.Windows.Forms.ComboBox();
this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
this.buttonPaste = new System.Windows.Forms.Button();
this.buttonOK = new System.Windows.Forms.Button();
this.buttonClose = new System.Windows.Forms.Button();
this.tableLayoutPanelMain.SuspendLayout();
this.tableLayoutPanelType.SuspendLayout();
this.tableLayoutPanelOptions.SuspendLayout();
this.tableLayoutPanelOperation.SuspendLayout();
this.tableLayoutPanelButtons.SuspendLayout();
this.SuspendLayout();
// 
// tableLayoutPanelMain
// 
this.tableLayoutPanelMain.AutoSize = true;
this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanelMain.ColumnCount = 1;
this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelType, 0, 1);
this.tableLayoutPanelMain.Controls.Add(this.lineLabelPasteType, 0, 0);
this.tableLayoutPanelMain.Controls.Add(this.lineLabelOtherOptions, 0, 3);
this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 6);
this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOperation, 0, 4);
this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 0, 8);
this.tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
this.tableLayoutPanelMain.RowCount = 9;
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelMain.Size = new System.Drawing.Size(270, 286);
this.tableLayoutPanelMain.TabIndex = 0;
// 
// tableLayoutPanelType
// 
this.tableLayoutPanelType.AutoSize = true;
this.tableLayoutPanelType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanelType.ColumnCount = 3;
this.tableLayoutPanelType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
this.tableLayoutPanelType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteAll, 0, 0);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteValues, 0, 1);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteFormulas, 0, 2);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteFormats, 0, 3);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteAllExceptBorders, 2, 0);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteColumnWidths, 2, 3);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteValuesNumberFormats, 2, 1);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteFormulasNumberFormats, 2, 2);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteComments, 0, 4);
this.tableLayoutPanelType.Controls.Add(this.radioButtonPasteValidation, 2, 4);
this.tableLayoutPanelType.Location = new System.Drawing.Point(3, 24);
this.tableLayoutPanelType.Name = "tableLayoutPanelType";
this.tableLayoutPanelType.RowCount = 5;
this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelType.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelType.Size = new System.Drawing.Size(264, 115);
this.tableLayoutPanelType.TabIndex = 1;
// 
// radioButtonPasteAll
// 
this.radioButtonPasteAll.AutoSize = true;
this.radioButtonPasteAll.Location = new System.Drawing.Point(3, 3);
this.radioButtonPasteAll.Name = "radioButtonPasteAll";
this.radioButtonPasteAll.Size = new System.Drawing.Size(36, 17);
this.radioButtonPasteAll.TabIndex = 0;
this.radioButtonPasteAll.TabStop = true;
this.radioButtonPasteAll.Text = "&All";
this.radioButtonPasteAll.UseVisualStyleBackColor = true;
// 
// radioButtonPasteValues
// 
this.radioButtonPasteValues.AutoSize = true;
this.radioButtonPasteValues.Location = new System.Drawing.Point(3, 26);
this.radioButtonPasteValues.Name = "radioButtonPasteValues";
this.radioButtonPasteValues.Size = new System.Drawing.Size(57, 17);
this.radioButtonPasteValues.TabIndex = 2;
this.radioButtonPasteValues.TabStop = true;
this.radioButtonPasteValues.Text = "&Values";
this.radioButtonPasteValues.UseVisualStyleBackColor = true;
// 
// radioButtonPasteFormulas
// 
this.radioButtonPasteFormulas.AutoSize = true;
this.radioButtonPasteFormulas.Location = new System.Drawing.Point(3, 49);
this.radioButtonPasteFormulas.Name = "radioButtonPasteFormulas";
this.radioButtonPasteFormulas.Size = new System.Drawing.Size(67, 17);
this.radioButtonPasteFormulas.TabIndex = 4;
this.radioButtonPasteFormulas.TabStop = true;
this.radioButtonPasteFormulas.Text = "&Formulas";
this.radioButtonPasteFormulas.UseVisualStyleBackColor = true;
// 
// radioButtonPasteFormats
// 
this.radioButtonPasteFormats.AutoSize = true;
this.radioButtonPasteFormats.Location = new System.Drawing.Point(3, 72);
this.radioButtonPasteFormats.Name = "radioButtonPasteFormats";
this.radioButtonPasteFormats.Size = new System.Drawing.Size(62, 17);
this.radioButtonPasteFormats.TabIndex = 6;
this.radioButtonPasteFormats.TabStop = true;
this.radioButtonPasteFormats.Text = "Forma&ts";
this.radioButtonPasteFormats.UseVisualStyleBackColor = true;
// 
// radioButtonPasteAllExceptBorders
// 
this.radioButtonPasteAllExceptBorders.AutoSize = true;
this.radioButtonPasteAllExceptBorders.Location = new System.Drawing.Point(98, 3);
this.radioButtonPasteAllExceptBorders.Name = "radioButtonPasteAllExceptBorders";
this.radioButtonPasteAllExceptBorders.Size = new System.Drawing.Size(109, 17);
this.radioButtonPasteAllExceptBorders.TabIndex = 1;
this.radioButtonPasteAllExceptBorders.TabStop = true;
this.radioButtonPasteAllExceptBorders.Text = "All e&xcept borders";
this.radioButtonPasteAllExceptBorders.UseVisualStyleBackColor = true;
// 
// radioButtonPasteColumnWidths
// 
this.radioButtonPasteColumnWidths.AutoSize = true;
this.radioButtonPasteColumnWidths.Location = new System.Drawing.Point(98, 72);
this.radioButtonPasteColumnWidths.Name = "radioButtonPasteColumnWidths";
this.radioButtonPasteColumnWidths.Size = new System.Drawing.Size(93, 17);
this.radioButtonPasteColumnWidths.TabIndex = 7;
this.radioButtonPasteColumnWidths.TabStop = true;
this.radioButtonPasteColumnWidths.Text = "Column &widths";
this.radioButtonPasteColumnWidths.UseVisualStyleBackColor = true;
// 
// radioButtonPasteValuesNumberFormats
// 
this.radioButtonPasteValuesNumberFormats.AutoSize = true;
this.radioButtonPasteValuesNumberFormats.Location = new System.Drawing.Point(98, 26);
this.radioButtonPasteValuesNumberFormats.Name = "radioButtonPasteValuesNumberFormats";
this.radioButtonPasteValuesNumberFormats.Size = new System.Drawing.Size(153, 17);
this.radioButtonPasteValuesNumberFormats.TabIndex = 3;
this.radioButtonPasteValuesNumberFormats.TabStop = true;
this.radioButtonPasteValuesNumberFormats.Text = "Val&ues and number formats";
this.radioButtonPasteValuesNumberFormats.UseVisualStyleBackColor = true;
// 
// radioButtonPasteFormulasNumberFormats
// 
this.radioButtonPasteFormulasNumberFormats.AutoSize = true;
this.radioButtonPasteFormulasNumberFormats.Location = new System.Drawing.Point(98, 49);
this.radioButtonPasteFormulasNumberFormats.Name = "radioButtonPasteFormulasNumberFormats";
this.radioButtonPasteFormulasNumberFormats.Size = new System.Drawing.Size(163, 17);
this.radioButtonPasteFormulasNumberFormats.TabIndex = 5;
this.radioButtonPasteFormulasNumberFormats.TabStop = true;
this.radioButtonPasteFormulasNumberFormats.Text = "Fo&rmulas and number formats";
this.radioButtonPasteFormulasNumberFormats.UseVisualStyleBackColor = true;
// 
// radioButtonPasteComments
// 
this.radioButtonPasteComments.AutoSize = true;
this.radioButtonPasteComments.Location = new System.Drawing.Point(3, 95);
this.radioButtonPasteComments.Name = "radioButtonPasteComments";
this.radioButtonPasteComments.Size = new System.Drawing.Size(74, 17);
this.radioButtonPasteComments.TabIndex = 8;
this.radioButtonPasteComments.TabStop = true;
this.radioButtonPasteComments.Text = "&Comments";
this.radioButtonPasteComments.UseVisualStyleBackColor = true;
// 
// radioButtonPasteValidation
// 
this.radioButtonPasteValidation.AutoSize = true;
this.radioButtonPasteValidation.Location = new System.Drawing.Point(98, 95);
this.radioButtonPasteValidation.Name = "radioButtonPasteValidation";
this.radioButtonPasteValidation.Size = new System.Drawing.Size(71, 17);
this.radioButtonPasteValidation.TabIndex = 9;
this.radioButtonPasteValidation.TabStop = true;
this.radioButtonPasteValidation.Text = "Validatio&n";
this.radioButtonPasteValidation.UseVisualStyleBackColor = true;
// 
// lineLabelPasteType
// 
this.lineLabelPasteType.Dock = System.Windows.Forms.DockStyle.Top;
this.lineLabelPasteType.Location = new System.Drawing.Point(3, 3);
this.lineLabelPasteType.Name = "lineLabelPasteType";
this.lineLabelPasteType.Size = new System.Drawing.Size(264, 15);
this.lineLabelPasteType.TabIndex = 0;
this.lineLabelPasteType.TabStop = false;
this.lineLabelPasteType.Text = "Paste";
// 
// lineLabelOtherOptions
// 
this.lineLabelOtherOptions.Dock = System.Windows.Forms.DockStyle.Top;
this.lineLabelOtherOptions.Location = new System.Drawing.Point(3, 155);
this.lineLabelOtherOptions.Name = "lineLabelOtherOptions";
this.lineLabelOtherOptions.Size = new System.Drawing.Size(264, 15);
this.lineLabelOtherOptions.TabIndex = 2;
this.lineLabelOtherOptions.TabStop = false;
this.lineLabelOtherOptions.Text = "Options";
// 
// tableLayoutPanelOptions
// 
this.tableLayoutPanelOptions.AutoSize = true;
this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanelOptions.ColumnCount = 3;
this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelOptions.Controls.Add(this.checkBoxSkipBlanks, 0, 0);
this.tableLayoutPanelOptions.Controls.Add(this.checkBoxTranspose, 2, 0);
this.tableLayoutPanelOptions.Location = new System.Drawing.Point(3, 215);
this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
this.tableLayoutPanelOptions.RowCount = 1;
this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelOptions.Size = new System.Drawing.Size(218, 23);
this.tableLayoutPanelOptions.TabIndex = 4;
// 
// checkBoxSkipBlanks
// 
this.checkBoxSkipBlanks.AutoSize = true;
this.checkBoxSkipBlanks.Location = new System.Drawing.Point(3, 3);
this.checkBoxSkipBlanks.Name = "checkBoxSkipBlanks";
this.checkBoxSkipBlanks.Size = new System.Drawing.Size(100, 17);
this.checkBoxSkipBlanks.TabIndex = 0;
this.checkBoxSkipBlanks.Text = "Skip &blank cells";
this.checkBoxSkipBlanks.UseVisualStyleBackColor = true;
// 
// checkBoxTranspose
// 
this.checkBoxTranspose.AutoSize = true;
this.checkBoxTranspose.Location = new System.Drawing.Point(115, 3);
this.checkBoxTranspose.Name = "checkBoxTranspose";
this.checkBoxTranspose.Size = new System.Drawing.Size(100, 17);
this.checkBoxTranspose.TabIndex = 1;
this.checkBoxTranspose.Text = "Transpos&e cells";
this.checkBoxTranspose.UseVisualStyleBackColor = true;
// 
// tableLayoutPanelOperation
// 
this.tableLayoutPanelOperation.AutoSize = true;
this.tableLayoutPanelOperation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanelOperation.ColumnCount = 2;
this.tableLayoutPanelOperation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelOperation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelOperation.Controls.Add(this.labelOperation, 0, 0);
this.tableLayoutPanelOperation.Controls.Add(this.comboBoxOperation, 1, 0);
this.tableLayoutPanelOperation.Location = new System.Drawing.Point(3, 176);
this.tableLayoutPanelOperation.Name = "tableLayoutPanelOperation";
this.tableLayoutPanelOperation.RowCount = 1;
this.tableLayoutPanelOperation.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelOperation.Size = new System.Drawing.Size(168, 27);
this.tableLayoutPanelOperation.TabIndex = 3;
// 
// labelOperation
// 
this.labelOperation.Anchor = System.Windows.Forms.AnchorStyles.Left;
this.labelOperation.AutoSize = true;
this.labelOperation.Location = new System.Drawing.Point(3, 7);
this.labelOperation.Name = "labelOperation";
this.labelOperation.Size = new System.Drawing.Size(56, 13);
this.labelOperation.TabIndex = 0;
this.labelOperation.Text = "&Operation:";
// 
// comboBoxOperation
// 
this.comboBoxOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
this.comboBoxOperation.FormattingEnabled = true;
this.comboBoxOperation.Items.AddRange(new object[] {
            "None",
            "Add",
            "Subtract",
            "Multiply",
            "Divide"});
this.comboBoxOperation.Location = new System.Drawing.Point(65, 3);
this.comboBoxOperation.Name = "comboBoxOperation";
this.comboBoxOperation.Size = new System.Drawing.Size(100, 21);
this.comboBoxOperation.TabIndex = 1;
// 
// tableLayoutPanelButtons
// 
this.tableLayoutPanelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
this.tableLayoutPanelButtons.AutoSize = true;
this.tableLayoutPanelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanelButtons.ColumnCount = 3;
this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanelButtons.Controls.Add(this.buttonPaste, 0, 0);
this.tableLayoutPanelButtons.Controls.Add(this.buttonOK, 0, 0);
this.tableLayoutPanelButtons.Controls.Add(this.buttonClose, 2, 0);
this.tableLayoutPanelButtons.Location = new System.Drawing.Point(27, 254);
this.tableLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
this.tableLayoutPanelButtons.RowCount = 1;
this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanelButtons.Size = new System.Drawing.Size(243, 29);
this.tableLayoutPanelButtons.TabIndex = 5;
// 
// buttonPaste
// 
this.buttonPaste.AutoSize = true;
this.buttonPaste.Location = new System.Drawing.Point(84, 3);
this.buttonPaste.MinimumSize = new System.Drawing.Size(75, 0);
this.buttonPaste.Name = "buttonPaste";
this.buttonPaste.Size = new System.Drawing.Size(75, 23);
this.buttonPaste.TabIndex = 1;
this.buttonPaste.Text = "&Paste";
this.buttonPaste.UseVisualStyleBackColor = true;
this.buttonPaste.Click += new System.EventHandler(this.Paste_Click);
// 
// buttonOK
// 
this.buttonOK.AutoSize = true;
this.buttonOK.Location = new System.Drawing.Point(3, 3);
this.buttonOK.MinimumSize = new System.Drawing.Size(75, 0);
this.buttonOK.Name = "buttonOK";
this.buttonOK.Size = new System.Drawing.Size(75, 23);
this.buttonOK.TabIndex = 0;
this.buttonOK.Text = "OK";
this.buttonOK.UseVisualStyleBackColor = true;
this.buttonOK.Click += new System.EventHandler(this.OK_Click);
// 
// buttonClose
// 
this.buttonClose.AutoSize = true;
this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
this.buttonClose.Location = new System.Drawing.Point(165, 3);
this.buttonClose.MinimumSize = new System.Drawing.Size(75, 0);
this.buttonClose.Name = "buttonClose";
this.buttonClose.Size = new System.Drawing.Size(75, 23);
this.buttonClose.TabIndex = 2;
this.buttonClose.Text = "Close";
this.buttonClose.UseVisualStyleBackColor = true;
this.buttonClose.Click += new System.EventHandler(this.Close_Click);
// 
// PasteSpecialDialog
// 
this.AcceptButton = this.buttonOK;
this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.AutoSize = true;
this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.CancelButton = this.buttonClose;
this.ClientSize = new System.Drawing.Size(304, 328);
this.Controls.Add(this.tableLayoutPanelMain);
this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "PasteSpecialDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.PasteSpecialDialogLocation;
this.Margin = new System.Windows.Forms.Padding(2);
this.MaximizeBox = false;
this.MinimizeBox = false;
this.Name = "PasteSpecialDialog";
this.Padding = new System.Windows.Forms.Padding(10);
this.ShowIcon = false;
this.ShowInTaskbar = false;
this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
this.Text = "Paste Special";
this.tableLayoutPanelMain.ResumeLayout(false);
this.tableLayoutPanelMain.PerformLayout();
this.tableLayoutPanelType.ResumeLayout(false);
this.tableLayoutPanelType.PerformLayout();
this.tableLayoutPanelOptions.ResumeLayout(false);
this.tableLayoutPanelOptions.PerformLayout();
this.tableLayoutPanelOperation.ResumeLayout(false);
this.tableLayoutPanelOperation.PerformLayout();
this.tableLayoutPanelButtons.ResumeLayout(false);
this.tableLayoutPanelButtons.PerformLayout();
this.ResumeLayout(false);
this.PerformLayout();

		}
		#endregion


		#region Contruction

		internal PasteSpecialDialog(SpreadsheetGear.IWorkbookSet 							workbookSet) : base(workbookSet)
		{
		// The base constructor receives the workbook set before any control exists.
		InitializeComponent();
		}

		#endregion


		#region Methods

		internal override void  InitEx()
		{
		radioButtonPasteAll.Checked = true;
		checkBoxSkipBlanks.Checked = false;
		checkBoxTranspose.Checked = false;
		// Index 0 is the first item, "None", so a reopened dialog starts with no operation.
		comboBoxOperation.SelectedIndex = 0; // none.
		}

		internal override void  SetEx(
			object 															sender)
		{

		// Only OK and Paste paste. The four arguments are read from the controls at click time, so
		// the values shown when the button is pressed are the ones used.
		if (sender == buttonOK || sender == buttonPaste)
			this.GetValidationHost().GetActiveWindow().PasteSpecial(
				this.SelectedPasteType, 
				this.SelectedPasteOperation, 
				this.checkBoxSkipBlanks.Checked, this.checkBoxTranspose.Checked);
		}

		internal override void  ValidateUIStateEx()
		{
		// Without a workbook every paste control is disabled. Close is left enabled so the dialog
		// can still be dismissed.
		bool 															hasWorkbook = this.GetActiveValidator().GetWorkbook() != null;

		this.lineLabelPasteType.Enabled = hasWorkbook;
		this.lineLabelOtherOptions.Enabled = hasWorkbook;

		this.tableLayoutPanelType.Enabled = hasWorkbook;
		this.tableLayoutPanelOptions.Enabled = hasWorkbook;
		this.tableLayoutPanelOperation.Enabled = hasWorkbook;

		this.buttonOK.Enabled = hasWorkbook;
		this.buttonPaste.Enabled = hasWorkbook;


		}

		#endregion


		#region Properties

		SpreadsheetGear.PasteType 					SelectedPasteType
		{ get {
		// The checks run in a fixed order. Since only one button can be checked, the order matters
		// only when none is checked, and then the result falls back to All.
		if (this.radioButtonPasteAll.Checked)							return SpreadsheetGear.PasteType.All;
		if (this.radioButtonPasteAllExceptBorders.Checked)				return SpreadsheetGear.PasteType.AllExceptBorders;
		if (this.radioButtonPasteColumnWidths.Checked)					return SpreadsheetGear.PasteType.ColumnWidths;
		if (this.radioButtonPasteComments.Checked)						return SpreadsheetGear.PasteType.Comments;
		if (this.radioButtonPasteFormats.Checked)						return SpreadsheetGear.PasteType.Formats;
		if (this.radioButtonPasteFormulas.Checked)						return SpreadsheetGear.PasteType.Formulas;
		if (this.radioButtonPasteFormulasNumberFormats.Checked)			return SpreadsheetGear.PasteType.FormulasAndNumberFormats;
		if (this.radioButtonPasteValidation.Checked)					return SpreadsheetGear.PasteType.Validation;
		if (this.radioButtonPasteValues.Checked)						return SpreadsheetGear.PasteType.Values;
		if (this.radioButtonPasteValuesNumberFormats.Checked)			return SpreadsheetGear.PasteType.ValuesAndNumberFormats;
		return SpreadsheetGear.PasteType.All;
		} }


		SpreadsheetGear.PasteOperation 				SelectedPasteOperation
		{ get {
		// SelectedIndex is -1 when nothing is selected, and any out-of-range index also falls
		// through to None.
		switch (this.comboBoxOperation.SelectedIndex)
			{
			case 0:       return SpreadsheetGear.PasteOperation.None;
			case 1:       return SpreadsheetGear.PasteOperation.Add;
			case 2:       return SpreadsheetGear.PasteOperation.Subtract;
			case 3:       return SpreadsheetGear.PasteOperation.Multiply;
			case 4:       return SpreadsheetGear.PasteOperation.Divide;
			}
		return SpreadsheetGear.PasteOperation.None;
		} }

		#endregion


		#region Event Handlers

        private void OK_Click(object 												sender, System.EventArgs 		e)
			{
            // OK and Paste share this path and differ only in the boolean given to SetValues;
            // SetEx accepts either sender.
            this.SetValues(sender, true);
			}

		private void Paste_Click(object 											sender, System.EventArgs 		e)
			{
            this.SetValues(sender, false);
			}

		private void Close_Click(object 											sender, System.EventArgs 		e)
			{
			// buttonClose is also the CancelButton with DialogResult Cancel, so Escape dismisses
			// the dialog too.
			this.Close();
			}

		#endregion
	}
}
