/*
 * A WinForms panel that shows and edits the page setup of one printable item: the print area,
 * title rows and columns, gridlines, black and white, headings, comment placement and page order.
 * SetPrintable stores the target. RefreshContent copies every setting from PageSetup into the
 * controls. ApplyValue writes back the one setting whose control raised the change, and Validate
 * commits typed text for the three range boxes. The panel stays disabled while no printable is
 * set, and the print buttons send the same printable to PrintItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

class PrintSetupPanel : CommandHostControl
{
	/// <summary>
	/// Target whose page setup is edited; null means nothing to edit, which CanEdit and
	/// UpdateEnabledState rely on.
	/// </summary>
	IPrintable printable;
	ControlBinding printAreaSelectionPair;
	ControlBinding printTitleRowsSelectionPair;
	ControlBinding printTitleColumnsSelectionPair;

	IContainer components;
	TableLayoutPanel tableLayoutPanelMain;
	LineLabel lineLabelPrintOptions;
	TableLayoutPanel tableLayoutPanelPrintOptions;
	CheckBox checkBoxGridlines;
	CheckBox checkBoxBlackWhite;
	CheckBox checkBoxHeaders;
	TableLayoutPanel tableLayoutPanelPrint;
	Button buttonPrint;
	Button buttonPrintPreview;
	LineLabel lineLabelPageOrder;
	TableLayoutPanel tableLayoutPanelPageOrder;
	RadioButton radioButtonDownThenOver;
	RadioButton radioButtonOverThenDown;
	LineLabel lineLabelPrintArea;
	TableLayoutPanel tableLayoutPanelPrintArea;
	TextBox textBoxPrintArea;
	TextBox textBoxPrintTitleRows;
	TextBox textBoxPrintTitleColumns;
	Label labelPrintArea;
	Label labelPrintTitleRows;
	Label labelPrintTitleColumns;
	Label labelComments;
	ComboBox comboBoxComments;
	TableLayoutPanel tableLayoutPanelComments;

	public PrintSetupPanel() : this(null) { }
	internal PrintSetupPanel(PanelHost panelHost) : base(panelHost)
	{
		InitializeComponent();
		// The bindings must be created after InitializeComponent, because the text box fields are
		// null until then.
		printAreaSelectionPair = CreateFieldBinding(textBoxPrintArea, true);
		printTitleRowsSelectionPair = CreateFieldBinding(textBoxPrintTitleRows, true);
		printTitleColumnsSelectionPair = CreateFieldBinding(textBoxPrintTitleColumns, true);
	}

	internal override void UpdateEnabledState()
	{
		base.UpdateEnabledState();
		// The AND keeps any disabling done by the base and also disables the panel while no
		// printable is set.
		this.Enabled &= this.CanEdit;
	}

	internal void SetPrintable(IPrintable printable)
	{
		this.printable = printable;
		base.RunWithBusyGuard();
	}

	internal override void RefreshContent()
	{
		// Every PageSetup access calls the helper again, so each line reads the setup of the
		// current printable.
		this.textBoxPrintArea.Text = this.PageSetup.PrintArea;
		this.textBoxPrintTitleRows.Text = this.PageSetup.PrintTitleRows;
		this.textBoxPrintTitleColumns.Text = this.PageSetup.PrintTitleColumns;

		this.checkBoxGridlines.Checked = this.PageSetup.PrintGridlines;
		this.checkBoxBlackWhite.Checked = this.PageSetup.BlackAndWhite;
		this.checkBoxHeaders.Checked = this.PageSetup.PrintHeadings;
		switch (this.PageSetup.PrintComments)
		{
			// Combo indices 0 to 2 follow the item order set in InitializeComponent; ApplyValue
			// maps them back the same way, so the three places must change together. Any other
			// PrintLocation leaves the selection as it was.
			case PrintLocation.None: this.comboBoxComments.SelectedIndex = 0; break;
			case PrintLocation.AtEnd: this.comboBoxComments.SelectedIndex = 1; break;
			case PrintLocation.AsDisplayed: this.comboBoxComments.SelectedIndex = 2; break;
		}
		switch (this.PageSetup.Order)
		{
			case SpreadsheetGear.Order.DownThenOver: this.radioButtonDownThenOver.Checked = true; break;
			case SpreadsheetGear.Order.OverThenDown: this.radioButtonOverThenDown.Checked = true; break;
		}

		// Runs after the text boxes are filled, so each binding sees the refreshed text.
		this.printAreaSelectionPair.UpdateMixedState();
		this.printTitleRowsSelectionPair.UpdateMixedState();
		this.printTitleColumnsSelectionPair.UpdateMixedState();
	}

	/// <summary>
	/// Chooses the setting by which control raised the change, compared by reference; a sender that
	/// matches no control writes nothing.
	/// </summary>
	internal override void ApplyValue(object sender)
	{
		if (sender == this.textBoxPrintArea)
			this.PageSetup.PrintArea = this.textBoxPrintArea.Text;
		else if (sender == this.textBoxPrintTitleRows)
			this.PageSetup.PrintTitleRows = this.textBoxPrintTitleRows.Text;
		else if (sender == this.textBoxPrintTitleColumns)
			this.PageSetup.PrintTitleColumns = this.textBoxPrintTitleColumns.Text;
		else if (sender == this.checkBoxGridlines)
			this.PageSetup.PrintGridlines = this.checkBoxGridlines.Checked;
		else if (sender == this.checkBoxBlackWhite)
			this.PageSetup.BlackAndWhite = this.checkBoxBlackWhite.Checked;
		else if (sender == this.checkBoxHeaders)
			this.PageSetup.PrintHeadings = this.checkBoxHeaders.Checked;
		else if (sender == this.comboBoxComments)
			switch (this.comboBoxComments.SelectedIndex)
			{
				case 0: this.PageSetup.PrintComments = PrintLocation.None; break;
				case 1: this.PageSetup.PrintComments = PrintLocation.AtEnd; break;
				case 2: this.PageSetup.PrintComments = PrintLocation.AsDisplayed; break;
			}
		else if (sender == radioButtonDownThenOver || sender == this.radioButtonOverThenDown)
		{
			// The value comes from whichever button is checked, not from the sender. Both buttons
			// route here, so either one's event writes the current choice, and nothing is written
			// if neither is checked.
			if (this.radioButtonDownThenOver.Checked)
				this.PageSetup.Order = Order.DownThenOver;
			else if (this.radioButtonOverThenDown.Checked)
				this.PageSetup.Order = Order.OverThenDown;
		}
	}

	/// <summary>
	/// A setting is assigned only when the typed text differs from the current value (ordinal
	/// compare). Any exception from reading or assigning gives false instead of escaping. A sender
	/// that matches no box gives true.
	/// </summary>
	internal override bool Validate(object sender)
	{
		bool ok = true;
		try
		{
			TextBox textBox = sender as TextBox;
			string s = textBox.Text;
			if (textBox == this.textBoxPrintArea)
			{
				if (!string.Equals(this.PageSetup.PrintArea, s))
				{
					this.PageSetup.PrintArea = s;
				}
			}
			else if (textBox == this.textBoxPrintTitleRows)
			{
				if (!string.Equals(this.PageSetup.PrintTitleRows, s))
					this.PageSetup.PrintTitleRows = s;
			}
			else if (textBox == this.textBoxPrintTitleColumns)
			{
				if (!string.Equals(this.PageSetup.PrintTitleColumns, s))
					this.PageSetup.PrintTitleColumns = s;
			}
		}
		catch (Exception)
		{
			ok = false;
		}
		return ok;
	}

	internal override string GetStatusText() { return "Select or enter page setup options"; }
	bool CanEdit { get { return this.printable != null; } }
	IPageSetup PageSetup { get { return SpreadsheetUiHelpers.GetPageSetup(this.printable); } }

	private void OnPrint(object sender, EventArgs e)
	{
		this.PrintItem(this.printable, false, true);
	}

	private void OnPrintPreview(object sender, EventArgs e)
	{
		this.PrintItem(this.printable, true, false);
	}

	/// <summary>
	/// Also handles CheckedChanged from both page order radio buttons.
	/// </summary>
	private void OnCheckBox(object sender, EventArgs e)
	{
		base.RunOperation(sender);
	}

	private void OnComboBox(object sender, EventArgs e)
	{
		base.RunOperation(sender);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the layout. In the main table the print buttons sit in column 2 across all 10 rows,
	/// and the sections stack in column 0 with fixed spacer rows between them.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.lineLabelPrintOptions = new LineLabel();
		this.tableLayoutPanelPrintOptions = new TableLayoutPanel();
		this.checkBoxGridlines = new CheckBox();
		this.checkBoxBlackWhite = new CheckBox();
		this.checkBoxHeaders = new CheckBox();
		this.tableLayoutPanelPrint = new TableLayoutPanel();
		this.buttonPrint = new Button();
		this.buttonPrintPreview = new Button();
		this.lineLabelPageOrder = new LineLabel();
		this.tableLayoutPanelPageOrder = new TableLayoutPanel();
		this.radioButtonDownThenOver = new RadioButton();
		this.radioButtonOverThenDown = new RadioButton();
		this.lineLabelPrintArea = new LineLabel();
		this.tableLayoutPanelPrintArea = new TableLayoutPanel();
		this.textBoxPrintArea = new TextBox();
		this.textBoxPrintTitleRows = new TextBox();
		this.textBoxPrintTitleColumns = new TextBox();
		this.labelPrintArea = new Label();
		this.labelPrintTitleRows = new Label();
		this.labelPrintTitleColumns = new Label();
		this.tableLayoutPanelComments = new TableLayoutPanel();
		this.labelComments = new Label();
		this.comboBoxComments = new ComboBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelPrintOptions.SuspendLayout();
		this.tableLayoutPanelPrint.SuspendLayout();
		this.tableLayoutPanelPageOrder.SuspendLayout();
		this.tableLayoutPanelPrintArea.SuspendLayout();
		this.tableLayoutPanelComments.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelPrintOptions, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrintOptions, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrint, 2, 0);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelPageOrder, 0, 8);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPageOrder, 0, 9);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelPrintArea, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrintArea, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelComments, 0, 6);
		this.tableLayoutPanelMain.Dock = DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new Size(372, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 10;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 6F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.Size = new Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// lineLabelPrintOptions
		// 
		this.lineLabelPrintOptions.Dock = DockStyle.Top;
		this.lineLabelPrintOptions.Location = new Point(11, 123);
		this.lineLabelPrintOptions.Name = "lineLabelPrintOptions";
		this.lineLabelPrintOptions.Size = new Size(362, 15);
		this.lineLabelPrintOptions.TabIndex = 2;
		this.lineLabelPrintOptions.TabStop = false;
		this.lineLabelPrintOptions.Text = "Print options";
		// 
		// tableLayoutPanelPrintOptions
		// 
		this.tableLayoutPanelPrintOptions.AutoSize = true;
		this.tableLayoutPanelPrintOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrintOptions.ColumnCount = 2;
		this.tableLayoutPanelPrintOptions.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrintOptions.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrintOptions.Controls.Add(this.checkBoxGridlines, 0, 0);
		this.tableLayoutPanelPrintOptions.Controls.Add(this.checkBoxBlackWhite, 0, 1);
		this.tableLayoutPanelPrintOptions.Controls.Add(this.checkBoxHeaders, 1, 1);
		this.tableLayoutPanelPrintOptions.Location = new Point(11, 144);
		this.tableLayoutPanelPrintOptions.Name = "tableLayoutPanelPrintOptions";
		this.tableLayoutPanelPrintOptions.RowCount = 2;
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPrintOptions.Size = new Size(261, 46);
		this.tableLayoutPanelPrintOptions.TabIndex = 3;
		// 
		// checkBoxGridlines
		// 
		this.checkBoxGridlines.AutoSize = true;
		this.checkBoxGridlines.Location = new Point(3, 3);
		this.checkBoxGridlines.Name = "checkBoxGridlines";
		this.checkBoxGridlines.Size = new Size(66, 17);
		this.checkBoxGridlines.TabIndex = 0;
		this.checkBoxGridlines.Text = "&Gridlines";
		this.checkBoxGridlines.UseVisualStyleBackColor = true;
		this.checkBoxGridlines.CheckedChanged += new EventHandler(this.OnCheckBox);
		// 
		// checkBoxBlackWhite
		// 
		this.checkBoxBlackWhite.AutoSize = true;
		this.checkBoxBlackWhite.Location = new Point(3, 26);
		this.checkBoxBlackWhite.Name = "checkBoxBlackWhite";
		this.checkBoxBlackWhite.Size = new Size(102, 17);
		this.checkBoxBlackWhite.TabIndex = 1;
		this.checkBoxBlackWhite.Text = "&Black and white";
		this.checkBoxBlackWhite.UseVisualStyleBackColor = true;
		this.checkBoxBlackWhite.CheckedChanged += new EventHandler(this.OnCheckBox);
		// 
		// checkBoxHeaders
		// 
		this.checkBoxHeaders.AutoSize = true;
		this.checkBoxHeaders.Location = new Point(111, 26);
		this.checkBoxHeaders.Name = "checkBoxHeaders";
		this.checkBoxHeaders.Size = new Size(147, 17);
		this.checkBoxHeaders.TabIndex = 2;
		this.checkBoxHeaders.Text = "Row and column &headers";
		this.checkBoxHeaders.UseVisualStyleBackColor = true;
		this.checkBoxHeaders.CheckedChanged += new EventHandler(this.OnCheckBox);
		// 
		// tableLayoutPanelPrint
		// 
		this.tableLayoutPanelPrint.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.tableLayoutPanelPrint.AutoSize = true;
		this.tableLayoutPanelPrint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrint.ColumnCount = 1;
		this.tableLayoutPanelPrint.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrint, 0, 0);
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrintPreview, 0, 2);
		this.tableLayoutPanelPrint.Location = new Point(384, 8);
		this.tableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
		this.tableLayoutPanelPrint.RowCount = 3;
		this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelPrint, 10);
		this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
		this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrint.Size = new Size(85, 63);
		this.tableLayoutPanelPrint.TabIndex = 7;
		// 
		// buttonPrint
		// 
		this.buttonPrint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.buttonPrint.AutoSize = true;
		this.buttonPrint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.buttonPrint.Location = new Point(3, 3);
		this.buttonPrint.Name = "buttonPrint";
		this.buttonPrint.Size = new Size(79, 23);
		this.buttonPrint.TabIndex = 0;
		this.buttonPrint.Text = "&Print...";
		this.buttonPrint.UseVisualStyleBackColor = true;
		this.buttonPrint.Click += new EventHandler(this.OnPrint);
		// 
		// buttonPrintPreview
		// 
		this.buttonPrintPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.buttonPrintPreview.AutoSize = true;
		this.buttonPrintPreview.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.buttonPrintPreview.Location = new Point(3, 37);
		this.buttonPrintPreview.Name = "buttonPrintPreview";
		this.buttonPrintPreview.Size = new Size(79, 23);
		this.buttonPrintPreview.TabIndex = 1;
		this.buttonPrintPreview.Text = "Print Previe&w";
		this.buttonPrintPreview.UseVisualStyleBackColor = true;
		this.buttonPrintPreview.Click += new EventHandler(this.OnPrintPreview);
		// 
		// lineLabelPageOrder
		// 
		this.lineLabelPageOrder.Dock = DockStyle.Top;
		this.lineLabelPageOrder.Location = new Point(11, 245);
		this.lineLabelPageOrder.Name = "lineLabelPageOrder";
		this.lineLabelPageOrder.Size = new Size(362, 15);
		this.lineLabelPageOrder.TabIndex = 5;
		this.lineLabelPageOrder.TabStop = false;
		this.lineLabelPageOrder.Text = "Page order";
		// 
		// tableLayoutPanelPageOrder
		// 
		this.tableLayoutPanelPageOrder.AutoSize = true;
		this.tableLayoutPanelPageOrder.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPageOrder.ColumnCount = 2;
		this.tableLayoutPanelPageOrder.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPageOrder.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPageOrder.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelPageOrder.Controls.Add(this.radioButtonDownThenOver, 0, 0);
		this.tableLayoutPanelPageOrder.Controls.Add(this.radioButtonOverThenDown, 1, 0);
		this.tableLayoutPanelPageOrder.Location = new Point(11, 266);
		this.tableLayoutPanelPageOrder.Name = "tableLayoutPanelPageOrder";
		this.tableLayoutPanelPageOrder.RowCount = 1;
		this.tableLayoutPanelPageOrder.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPageOrder.Size = new Size(214, 23);
		this.tableLayoutPanelPageOrder.TabIndex = 6;
		// 
		// radioButtonDownThenOver
		// 
		this.radioButtonDownThenOver.AutoSize = true;
		this.radioButtonDownThenOver.Location = new Point(3, 3);
		this.radioButtonDownThenOver.Name = "radioButtonDownThenOver";
		this.radioButtonDownThenOver.Size = new Size(101, 17);
		this.radioButtonDownThenOver.TabIndex = 0;
		this.radioButtonDownThenOver.TabStop = true;
		this.radioButtonDownThenOver.Text = "&Down then over";
		this.radioButtonDownThenOver.UseVisualStyleBackColor = true;
		this.radioButtonDownThenOver.CheckedChanged += new EventHandler(this.OnCheckBox);
		// 
		// radioButtonOverThenDown
		// 
		this.radioButtonOverThenDown.AutoSize = true;
		this.radioButtonOverThenDown.Location = new Point(110, 3);
		this.radioButtonOverThenDown.Name = "radioButtonOverThenDown";
		this.radioButtonOverThenDown.Size = new Size(101, 17);
		this.radioButtonOverThenDown.TabIndex = 1;
		this.radioButtonOverThenDown.TabStop = true;
		this.radioButtonOverThenDown.Text = "O&ver then down";
		this.radioButtonOverThenDown.UseVisualStyleBackColor = true;
		this.radioButtonOverThenDown.CheckedChanged += new EventHandler(this.OnCheckBox);
		// 
		// lineLabelPrintArea
		// 
		this.lineLabelPrintArea.Dock = DockStyle.Top;
		this.lineLabelPrintArea.Location = new Point(11, 8);
		this.lineLabelPrintArea.Name = "lineLabelPrintArea";
		this.lineLabelPrintArea.Size = new Size(362, 15);
		this.lineLabelPrintArea.TabIndex = 0;
		this.lineLabelPrintArea.TabStop = false;
		this.lineLabelPrintArea.Text = "Print area and titles";
		// 
		// tableLayoutPanelPrintArea
		// 
		this.tableLayoutPanelPrintArea.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.tableLayoutPanelPrintArea.AutoSize = true;
		this.tableLayoutPanelPrintArea.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrintArea.ColumnCount = 3;
		this.tableLayoutPanelPrintArea.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrintArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelPrintArea.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
		this.tableLayoutPanelPrintArea.Controls.Add(this.textBoxPrintArea, 1, 0);
		this.tableLayoutPanelPrintArea.Controls.Add(this.textBoxPrintTitleRows, 1, 1);
		this.tableLayoutPanelPrintArea.Controls.Add(this.textBoxPrintTitleColumns, 1, 2);
		this.tableLayoutPanelPrintArea.Controls.Add(this.labelPrintArea, 0, 0);
		this.tableLayoutPanelPrintArea.Controls.Add(this.labelPrintTitleRows, 0, 1);
		this.tableLayoutPanelPrintArea.Controls.Add(this.labelPrintTitleColumns, 0, 2);
		this.tableLayoutPanelPrintArea.Location = new Point(11, 29);
		this.tableLayoutPanelPrintArea.Name = "tableLayoutPanelPrintArea";
		this.tableLayoutPanelPrintArea.RowCount = 3;
		this.tableLayoutPanelPrintArea.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrintArea.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrintArea.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrintArea.Size = new Size(362, 78);
		this.tableLayoutPanelPrintArea.TabIndex = 1;
		// 
		// textBoxPrintArea
		// 
		this.textBoxPrintArea.Dock = DockStyle.Fill;
		this.textBoxPrintArea.Location = new Point(101, 3);
		this.textBoxPrintArea.Name = "textBoxPrintArea";
		this.textBoxPrintArea.Size = new Size(243, 20);
		this.textBoxPrintArea.TabIndex = 1;
		// 
		// textBoxPrintTitleRows
		// 
		this.textBoxPrintTitleRows.Dock = DockStyle.Fill;
		this.textBoxPrintTitleRows.Location = new Point(101, 29);
		this.textBoxPrintTitleRows.Name = "textBoxPrintTitleRows";
		this.textBoxPrintTitleRows.Size = new Size(243, 20);
		this.textBoxPrintTitleRows.TabIndex = 3;
		// 
		// textBoxPrintTitleColumns
		// 
		this.textBoxPrintTitleColumns.Dock = DockStyle.Fill;
		this.textBoxPrintTitleColumns.Location = new Point(101, 55);
		this.textBoxPrintTitleColumns.Name = "textBoxPrintTitleColumns";
		this.textBoxPrintTitleColumns.Size = new Size(243, 20);
		this.textBoxPrintTitleColumns.TabIndex = 5;
		// 
		// labelPrintArea
		// 
		this.labelPrintArea.Anchor = AnchorStyles.Left;
		this.labelPrintArea.AutoSize = true;
		this.labelPrintArea.Location = new Point(3, 6);
		this.labelPrintArea.Name = "labelPrintArea";
		this.labelPrintArea.Size = new Size(55, 13);
		this.labelPrintArea.TabIndex = 0;
		this.labelPrintArea.Text = "Print &area:";
		// 
		// labelPrintTitleRows
		// 
		this.labelPrintTitleRows.Anchor = AnchorStyles.Left;
		this.labelPrintTitleRows.AutoSize = true;
		this.labelPrintTitleRows.Location = new Point(3, 32);
		this.labelPrintTitleRows.Name = "labelPrintTitleRows";
		this.labelPrintTitleRows.Size = new Size(75, 13);
		this.labelPrintTitleRows.TabIndex = 2;
		this.labelPrintTitleRows.Text = "Print title &rows:";
		// 
		// labelPrintTitleColumns
		// 
		this.labelPrintTitleColumns.Anchor = AnchorStyles.Left;
		this.labelPrintTitleColumns.AutoSize = true;
		this.labelPrintTitleColumns.Location = new Point(3, 58);
		this.labelPrintTitleColumns.Name = "labelPrintTitleColumns";
		this.labelPrintTitleColumns.Size = new Size(92, 13);
		this.labelPrintTitleColumns.TabIndex = 4;
		this.labelPrintTitleColumns.Text = "Print title &columns:";
		// 
		// tableLayoutPanelComments
		// 
		this.tableLayoutPanelComments.AutoSize = true;
		this.tableLayoutPanelComments.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelComments.ColumnCount = 2;
		this.tableLayoutPanelComments.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelComments.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelComments.Controls.Add(this.labelComments, 0, 0);
		this.tableLayoutPanelComments.Controls.Add(this.comboBoxComments, 1, 0);
		this.tableLayoutPanelComments.Location = new Point(11, 202);
		this.tableLayoutPanelComments.Name = "tableLayoutPanelComments";
		this.tableLayoutPanelComments.RowCount = 1;
		this.tableLayoutPanelComments.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelComments.Size = new Size(251, 27);
		this.tableLayoutPanelComments.TabIndex = 4;
		// 
		// labelComments
		// 
		this.labelComments.Anchor = AnchorStyles.Right;
		this.labelComments.AutoSize = true;
		this.labelComments.Location = new Point(3, 7);
		this.labelComments.Name = "labelComments";
		this.labelComments.Size = new Size(59, 13);
		this.labelComments.TabIndex = 0;
		this.labelComments.Text = "Co&mments:";
		// 
		// comboBoxComments
		// 
		this.comboBoxComments.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBoxComments.FormattingEnabled = true;
		this.comboBoxComments.Items.AddRange(new object[] {
			"None",
			"At end of worksheet",
			"As displayed on worksheet"});
		this.comboBoxComments.Location = new Point(68, 3);
		this.comboBoxComments.Name = "comboBoxComments";
		this.comboBoxComments.Size = new Size(180, 21);
		this.comboBoxComments.TabIndex = 1;
		this.comboBoxComments.SelectedIndexChanged += new EventHandler(this.OnComboBox);
		// 
		// PrintSetupPanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelPageSetupSheet";
		this.Size = new Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelPrintOptions.ResumeLayout(false);
		this.tableLayoutPanelPrintOptions.PerformLayout();
		this.tableLayoutPanelPrint.ResumeLayout(false);
		this.tableLayoutPanelPrint.PerformLayout();
		this.tableLayoutPanelPageOrder.ResumeLayout(false);
		this.tableLayoutPanelPageOrder.PerformLayout();
		this.tableLayoutPanelPrintArea.ResumeLayout(false);
		this.tableLayoutPanelPrintArea.PerformLayout();
		this.tableLayoutPanelComments.ResumeLayout(false);
		this.tableLayoutPanelComments.PerformLayout();
		this.ResumeLayout(false);
	}
}
