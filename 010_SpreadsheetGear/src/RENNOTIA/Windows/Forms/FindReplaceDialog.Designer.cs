namespace RENNOTIA.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	internal partial class FindReplaceDialog
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// The timer is created in code, not in components, so it is disposed here by hand.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				timerFindAll.Dispose();
			}

			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			tableLayoutPanelMain = new TableLayoutPanel();
			labelFind = new Label();
			listViewRanges = new ListView();
			columnHeader1 = new ColumnHeader();
			columnHeader2 = new ColumnHeader();
			columnHeader3 = new ColumnHeader();
			columnHeader4 = new ColumnHeader();
			columnHeader5 = new ColumnHeader();
			columnHeader6 = new ColumnHeader();
			tableLayoutPanelButtons = new TableLayoutPanel();
			buttonReplace = new Button();
			buttonFindNext = new Button();
			buttonFindAll = new Button();
			buttonReplaceAll = new Button();
			buttonClose = new Button();
			labelReplace = new Label();
			comboBoxFind = new ComboBox();
			comboBoxReplace = new ComboBox();
			tableLayoutPanelOptions = new TableLayoutPanel();
			checkBoxEntireCells = new CheckBox();
			checkBoxCaseSensitive = new CheckBox();
			labelSearchOrder = new Label();
			comboBoxSearchOrder = new ComboBox();
			labelLookIn = new Label();
			comboBoxLookIn = new ComboBox();
			labelWithin = new Label();
			comboBoxWithin = new ComboBox();
			labelFindAllCount = new Label();
			tableLayoutPanelMain.SuspendLayout();
			tableLayoutPanelButtons.SuspendLayout();
			tableLayoutPanelOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelMain
			// 
			tableLayoutPanelMain.ColumnCount = 6;
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
			tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelMain.Controls.Add(labelFind, 0, 0);
			tableLayoutPanelMain.Controls.Add(listViewRanges, 0, 7);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanelButtons, 5, 0);
			tableLayoutPanelMain.Controls.Add(labelReplace, 0, 1);
			tableLayoutPanelMain.Controls.Add(comboBoxFind, 1, 0);
			tableLayoutPanelMain.Controls.Add(comboBoxReplace, 1, 1);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanelOptions, 3, 3);
			tableLayoutPanelMain.Controls.Add(labelSearchOrder, 0, 5);
			tableLayoutPanelMain.Controls.Add(comboBoxSearchOrder, 1, 5);
			tableLayoutPanelMain.Controls.Add(labelLookIn, 0, 4);
			tableLayoutPanelMain.Controls.Add(comboBoxLookIn, 1, 4);
			tableLayoutPanelMain.Controls.Add(labelWithin, 0, 3);
			tableLayoutPanelMain.Controls.Add(comboBoxWithin, 1, 3);
			tableLayoutPanelMain.Controls.Add(labelFindAllCount, 3, 5);
			tableLayoutPanelMain.Dock = DockStyle.Fill;
			tableLayoutPanelMain.Location = new System.Drawing.Point(10, 10);
			tableLayoutPanelMain.Margin = new Padding(0);
			tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			tableLayoutPanelMain.RowCount = 8;
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle());
			tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanelMain.Size = new System.Drawing.Size(452, 211);
			tableLayoutPanelMain.TabIndex = 0;
			// 
			// labelFind
			// 
			labelFind.Anchor = AnchorStyles.Left;
			labelFind.AutoSize = true;
			labelFind.Location = new System.Drawing.Point(3, 7);
			labelFind.Name = "labelFind";
			labelFind.Size = new System.Drawing.Size(30, 13);
			labelFind.TabIndex = 0;
			labelFind.Text = "Fi&nd:";
			// 
			// listViewRanges
			// 
			listViewRanges.Activation = ItemActivation.OneClick;
			listViewRanges.Columns.AddRange(new ColumnHeader[] {
																	columnHeader1,
																	columnHeader2,
																	columnHeader3,
																	columnHeader4,
																	columnHeader5,
																	columnHeader6});
			tableLayoutPanelMain.SetColumnSpan(listViewRanges, 6);
			listViewRanges.Dock = DockStyle.Fill;
			listViewRanges.FullRowSelect = true;
			listViewRanges.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			listViewRanges.Location = new System.Drawing.Point(3, 151);
			listViewRanges.MultiSelect = false;
			listViewRanges.Name = "listViewRanges";
			listViewRanges.Size = new System.Drawing.Size(446, 57);
			listViewRanges.TabIndex = 12;
			listViewRanges.UseCompatibleStateImageBehavior = false;
			listViewRanges.View = System.Windows.Forms.View.Details;
			listViewRanges.VirtualMode = true;
			listViewRanges.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(listViewRanges_RetrieveVirtualItem);
			listViewRanges.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(listViewRanges_ItemSelectionChanged);
			listViewRanges.CacheVirtualItems += new CacheVirtualItemsEventHandler(listViewRanges_CacheVirtualItems);
			// 
			// columnHeader1
			// 
			columnHeader1.Text = "Book";
			columnHeader1.Width = 70;
			// 
			// columnHeader2
			// 
			columnHeader2.Text = "Sheet";
			columnHeader2.Width = 70;
			// 
			// columnHeader3
			// 
			columnHeader3.Text = "Name";
			columnHeader3.Width = 75;
			// 
			// columnHeader4
			// 
			columnHeader4.Text = "Address";
			columnHeader4.Width = 75;
			// 
			// columnHeader5
			// 
			columnHeader5.Text = "Value";
			columnHeader5.Width = 75;
			// 
			// columnHeader6
			// 
			columnHeader6.Text = "Formula";
			columnHeader6.Width = 75;
			// 
			// tableLayoutPanelButtons
			// 
			tableLayoutPanelButtons.AutoSize = true;
			tableLayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelButtons.ColumnCount = 1;
			tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelButtons.Controls.Add(buttonReplace, 0, 2);
			tableLayoutPanelButtons.Controls.Add(buttonFindNext, 0, 0);
			tableLayoutPanelButtons.Controls.Add(buttonFindAll, 0, 1);
			tableLayoutPanelButtons.Controls.Add(buttonReplaceAll, 0, 3);
			tableLayoutPanelButtons.Controls.Add(buttonClose, 0, 4);
			tableLayoutPanelButtons.Location = new System.Drawing.Point(371, 0);
			tableLayoutPanelButtons.Margin = new Padding(3, 0, 0, 3);
			tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			tableLayoutPanelButtons.RowCount = 5;
			tableLayoutPanelMain.SetRowSpan(tableLayoutPanelButtons, 7);
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle());
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			tableLayoutPanelButtons.Size = new System.Drawing.Size(81, 145);
			tableLayoutPanelButtons.TabIndex = 11;
			// 
			// buttonReplace
			// 
			buttonReplace.AutoSize = true;
			buttonReplace.Location = new System.Drawing.Point(3, 61);
			buttonReplace.MinimumSize = new System.Drawing.Size(75, 0);
			buttonReplace.Name = "buttonReplace";
			buttonReplace.Size = new System.Drawing.Size(75, 23);
			buttonReplace.TabIndex = 2;
			buttonReplace.Text = "&Replace";
			buttonReplace.UseVisualStyleBackColor = true;
			buttonReplace.Click += new EventHandler(Replace_Click);
			// 
			// buttonFindNext
			// 
			buttonFindNext.AutoSize = true;
			buttonFindNext.Location = new System.Drawing.Point(3, 3);
			buttonFindNext.MinimumSize = new System.Drawing.Size(75, 0);
			buttonFindNext.Name = "buttonFindNext";
			buttonFindNext.Size = new System.Drawing.Size(75, 23);
			buttonFindNext.TabIndex = 0;
			buttonFindNext.Text = "&Find Next";
			buttonFindNext.UseVisualStyleBackColor = true;
			buttonFindNext.Click += new EventHandler(FindNext_Click);
			// 
			// buttonFindAll
			// 
			buttonFindAll.AutoSize = true;
			buttonFindAll.Location = new System.Drawing.Point(3, 32);
			buttonFindAll.MinimumSize = new System.Drawing.Size(75, 0);
			buttonFindAll.Name = "buttonFindAll";
			buttonFindAll.Size = new System.Drawing.Size(75, 23);
			buttonFindAll.TabIndex = 1;
			buttonFindAll.Text = "F&ind All";
			buttonFindAll.UseVisualStyleBackColor = true;
			buttonFindAll.Click += new EventHandler(FindAll_Click);
			// 
			// buttonReplaceAll
			// 
			buttonReplaceAll.AutoSize = true;
			buttonReplaceAll.Location = new System.Drawing.Point(3, 90);
			buttonReplaceAll.MinimumSize = new System.Drawing.Size(75, 0);
			buttonReplaceAll.Name = "buttonReplaceAll";
			buttonReplaceAll.Size = new System.Drawing.Size(75, 23);
			buttonReplaceAll.TabIndex = 3;
			buttonReplaceAll.Text = "Replace &All";
			buttonReplaceAll.UseVisualStyleBackColor = true;
			buttonReplaceAll.Click += new EventHandler(ReplaceAll_Click);
			// 
			// buttonClose
			// 
			buttonClose.AutoSize = true;
			buttonClose.DialogResult = DialogResult.Cancel;
			buttonClose.Location = new System.Drawing.Point(3, 119);
			buttonClose.MinimumSize = new System.Drawing.Size(75, 0);
			buttonClose.Name = "buttonClose";
			buttonClose.Size = new System.Drawing.Size(75, 23);
			buttonClose.TabIndex = 4;
			buttonClose.Text = "Close";
			buttonClose.UseVisualStyleBackColor = true;
			buttonClose.Click += new EventHandler(Close_Click);
			// 
			// labelReplace
			// 
			labelReplace.Anchor = AnchorStyles.Left;
			labelReplace.AutoSize = true;
			labelReplace.Location = new System.Drawing.Point(3, 34);
			labelReplace.Name = "labelReplace";
			labelReplace.Size = new System.Drawing.Size(50, 13);
			labelReplace.TabIndex = 2;
			labelReplace.Text = "R&eplace:";
			// 
			// comboBoxFind
			// 
			comboBoxFind.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			tableLayoutPanelMain.SetColumnSpan(comboBoxFind, 3);
			comboBoxFind.FormattingEnabled = true;
			comboBoxFind.Location = new System.Drawing.Point(59, 3);
			comboBoxFind.MaxDropDownItems = 10;
			comboBoxFind.Name = "comboBoxFind";
			comboBoxFind.Size = new System.Drawing.Size(296, 21);
			comboBoxFind.TabIndex = 1;
			comboBoxFind.TextChanged += new EventHandler(TextValueChanged);
			// 
			// comboBoxReplace
			// 
			comboBoxReplace.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			tableLayoutPanelMain.SetColumnSpan(comboBoxReplace, 3);
			comboBoxReplace.FormattingEnabled = true;
			comboBoxReplace.Location = new System.Drawing.Point(59, 30);
			comboBoxReplace.MaxDropDownItems = 10;
			comboBoxReplace.Name = "comboBoxReplace";
			comboBoxReplace.Size = new System.Drawing.Size(296, 21);
			comboBoxReplace.TabIndex = 3;
			comboBoxReplace.TextChanged += new EventHandler(TextValueChanged);
			// 
			// tableLayoutPanelOptions
			// 
			tableLayoutPanelOptions.AutoSize = true;
			tableLayoutPanelOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanelOptions.ColumnCount = 1;
			tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanelOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			tableLayoutPanelOptions.Controls.Add(checkBoxEntireCells, 0, 1);
			tableLayoutPanelOptions.Controls.Add(checkBoxCaseSensitive, 0, 0);
			tableLayoutPanelOptions.Location = new System.Drawing.Point(196, 62);
			tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
			tableLayoutPanelOptions.RowCount = 2;
			tableLayoutPanelMain.SetRowSpan(tableLayoutPanelOptions, 2);
			tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
			tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
			tableLayoutPanelOptions.Size = new System.Drawing.Size(137, 46);
			tableLayoutPanelOptions.TabIndex = 10;
			// 
			// checkBoxEntireCells
			// 
			checkBoxEntireCells.AutoSize = true;
			checkBoxEntireCells.Location = new System.Drawing.Point(3, 26);
			checkBoxEntireCells.Name = "checkBoxEntireCells";
			checkBoxEntireCells.Size = new System.Drawing.Size(131, 17);
			checkBoxEntireCells.TabIndex = 1;
			checkBoxEntireCells.Text = "Match entire cells &only";
			checkBoxEntireCells.UseVisualStyleBackColor = true;
			checkBoxEntireCells.CheckedChanged += new EventHandler(CheckedChanged);
			// 
			// checkBoxCaseSensitive
			// 
			checkBoxCaseSensitive.AutoSize = true;
			checkBoxCaseSensitive.Location = new System.Drawing.Point(3, 3);
			checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
			checkBoxCaseSensitive.Size = new System.Drawing.Size(82, 17);
			checkBoxCaseSensitive.TabIndex = 0;
			checkBoxCaseSensitive.Text = "Match &case";
			checkBoxCaseSensitive.UseVisualStyleBackColor = true;
			checkBoxCaseSensitive.CheckedChanged += new EventHandler(CheckedChanged);
			// 
			// labelSearchOrder
			// 
			labelSearchOrder.Anchor = AnchorStyles.Left;
			labelSearchOrder.AutoSize = true;
			labelSearchOrder.Location = new System.Drawing.Point(3, 120);
			labelSearchOrder.Name = "labelSearchOrder";
			labelSearchOrder.Size = new System.Drawing.Size(44, 13);
			labelSearchOrder.TabIndex = 8;
			labelSearchOrder.Text = "&Search:";
			// 
			// comboBoxSearchOrder
			// 
			comboBoxSearchOrder.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			comboBoxSearchOrder.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxSearchOrder.FormattingEnabled = true;
			comboBoxSearchOrder.Items.AddRange(new object[] {
																"By Rows",
																"By Columns"});
			comboBoxSearchOrder.Location = new System.Drawing.Point(59, 116);
			comboBoxSearchOrder.Name = "comboBoxSearchOrder";
			comboBoxSearchOrder.Size = new System.Drawing.Size(121, 21);
			comboBoxSearchOrder.TabIndex = 9;
			comboBoxSearchOrder.TextChanged += new EventHandler(TextValueChanged);
			// 
			// labelLookIn
			// 
			labelLookIn.Anchor = AnchorStyles.Left;
			labelLookIn.AutoSize = true;
			labelLookIn.Location = new System.Drawing.Point(3, 93);
			labelLookIn.Name = "labelLookIn";
			labelLookIn.Size = new System.Drawing.Size(45, 13);
			labelLookIn.TabIndex = 6;
			labelLookIn.Text = "&Look in:";
			// 
			// comboBoxLookIn
			// 
			comboBoxLookIn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right));
			comboBoxLookIn.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxLookIn.FormattingEnabled = true;
			comboBoxLookIn.Items.AddRange(new object[] {
															"Formulas",
															"Values"});
			comboBoxLookIn.Location = new System.Drawing.Point(59, 89);
			comboBoxLookIn.Name = "comboBoxLookIn";
			comboBoxLookIn.Size = new System.Drawing.Size(121, 21);
			comboBoxLookIn.TabIndex = 7;
			comboBoxLookIn.TextChanged += new EventHandler(TextValueChanged);
			// 
			// labelWithin
			// 
			labelWithin.Anchor = AnchorStyles.Left;
			labelWithin.AutoSize = true;
			labelWithin.Location = new System.Drawing.Point(3, 66);
			labelWithin.Name = "labelWithin";
			labelWithin.Size = new System.Drawing.Size(40, 13);
			labelWithin.TabIndex = 4;
			labelWithin.Text = "Wit&hin:";
			// 
			// comboBoxWithin
			// 
			comboBoxWithin.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxWithin.FormattingEnabled = true;
			comboBoxWithin.Items.AddRange(new object[] {
														  "Sheet",
														  "Workbook",
														  "All Workbooks"});
			comboBoxWithin.Location = new System.Drawing.Point(59, 62);
			comboBoxWithin.Name = "comboBoxWithin";
			comboBoxWithin.Size = new System.Drawing.Size(121, 21);
			comboBoxWithin.TabIndex = 5;
			comboBoxWithin.TextChanged += new EventHandler(TextValueChanged);
			// 
			// labelFindAllCount
			// 
			labelFindAllCount.Anchor = AnchorStyles.Left;
			labelFindAllCount.AutoSize = true;
			labelFindAllCount.Location = new System.Drawing.Point(196, 120);
			labelFindAllCount.Name = "labelFindAllCount";
			labelFindAllCount.Size = new System.Drawing.Size(70, 13);
			labelFindAllCount.TabIndex = 13;
			labelFindAllCount.Text = "Find all count";
			labelFindAllCount.Visible = false;
			// 
			// FindReplaceDialog
			// 
			this.AcceptButton = buttonFindNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = buttonClose;
			this.ClientSize = new System.Drawing.Size(472, 231);
			this.Controls.Add(tableLayoutPanelMain);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "FindReplaceDialogLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = SpreadsheetGear.Windows.Forms.Properties.Settings.Default.FindReplaceDialogLocation;
			this.Margin = new Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(240, 75);
			this.Name = "FindReplaceDialog";
			this.Padding = new Padding(10);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Show;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Find and Replace";
			tableLayoutPanelMain.ResumeLayout(false);
			tableLayoutPanelMain.PerformLayout();
			tableLayoutPanelButtons.ResumeLayout(false);
			tableLayoutPanelButtons.PerformLayout();
			tableLayoutPanelOptions.ResumeLayout(false);
			tableLayoutPanelOptions.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanel tableLayoutPanelMain;
		private Label labelFind;
		private ListView listViewRanges;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private TableLayoutPanel tableLayoutPanelButtons;
		private Button buttonReplace;
		private Button buttonFindNext;
		private Button buttonFindAll;
		private Button buttonReplaceAll;
		private Button buttonClose;
		private ComboBox comboBoxFind;
		private Label labelReplace;
		private ComboBox comboBoxReplace;
		private TableLayoutPanel tableLayoutPanelOptions;
		private CheckBox checkBoxCaseSensitive;
		private CheckBox checkBoxEntireCells;
		private Label labelSearchOrder;
		private ComboBox comboBoxSearchOrder;
		private Label labelLookIn;
		private ComboBox comboBoxLookIn;
		private Label labelWithin;
		private ComboBox comboBoxWithin;
		private Label labelFindAllCount;
		private Timer timerFindAll;
		private System.ComponentModel.BackgroundWorker backgroundWorkerFindAll;
	}
}
