/*
 * Lets the user choose a number format from a category list or a format list, or by typing it,
 * with an optional linked-to-source check box. All wiring between these four controls lives in one
 * BindingBase.ListBinding. LoadNumberFormat hands that binding a FormatCategory model, and the
 * panel keeps no format state of its own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class NumberFormatPanel : OptionsPanelBase
{
	BindingBase.ListBinding _listBoxCategoryFormatFormatNumber = null;

	IContainer components = null;
	TableLayoutPanel _tableLayoutPanelMain;
	Label _labelCategory;
	ListBox _listBoxCategory;
	Label _labelFormat;
	ListBox _listBoxFormat;
	TextBox _textBoxFormat;
	TableLayoutPanel _tableLayoutPanelLeft;
	CheckBox _checkBoxLinked;

	#region Instance Constructor/Destructor

	public NumberFormatPanel()
		: this(null)
	{
	}

	internal NumberFormatPanel(PanelContext scope)
		: base(scope)
	{
		this.InitializeComponent();

		// Built after InitializeComponent, since it needs the four controls to exist.
		_listBoxCategoryFormatFormatNumber = new BindingBase.ListBinding(this.GetHost(), this, this.GetErrorProvider(),
			_listBoxCategory, _listBoxFormat, _textBoxFormat, _checkBoxLinked);
	}

	#endregion

	#region Internal Methods

	internal void LoadNumberFormat(FormatCategory range)
	{
		// The check box is shown only when the model reports external dependencies.
		_checkBoxLinked.Visible = range.HasExternalDependencies;
		_listBoxCategoryFormatFormatNumber.SetModel(range);
	}

	#endregion

	internal override string GetTitle()
	{
		return "Select or enter a number format";
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this._tableLayoutPanelMain = new TableLayoutPanel();
		this._labelCategory = new Label();
		this._labelFormat = new Label();
		this._listBoxFormat = new ListBox();
		this._textBoxFormat = new TextBox();
		this._tableLayoutPanelLeft = new TableLayoutPanel();
		this._listBoxCategory = new ListBox();
		this._checkBoxLinked = new CheckBox();
		this._tableLayoutPanelMain.SuspendLayout();
		this._tableLayoutPanelLeft.SuspendLayout();
		this.SuspendLayout();
		// 
		// _tableLayoutPanelMain
		// 
		this._tableLayoutPanelMain.ColumnCount = 3;
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelMain.Controls.Add(this._labelCategory, 0, 0);
		this._tableLayoutPanelMain.Controls.Add(this._labelFormat, 2, 0);
		this._tableLayoutPanelMain.Controls.Add(this._listBoxFormat, 2, 1);
		this._tableLayoutPanelMain.Controls.Add(this._textBoxFormat, 2, 2);
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelLeft, 0, 1);
		this._tableLayoutPanelMain.Dock = DockStyle.Fill;
		this._tableLayoutPanelMain.Location = new Point(0, 0);
		this._tableLayoutPanelMain.Margin = new Padding(0);
		this._tableLayoutPanelMain.MinimumSize = new Size(320, 220);
		this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this._tableLayoutPanelMain.Padding = new Padding(8);
		this._tableLayoutPanelMain.RowCount = 3;
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.Size = new Size(480, 480);
		this._tableLayoutPanelMain.TabIndex = 0;
		// 
		// _labelCategory
		// 
		this._labelCategory.AutoSize = true;
		this._labelCategory.Location = new Point(11, 8);
		this._labelCategory.Name = "labelCategory";
		this._labelCategory.Size = new Size(52, 13);
		this._labelCategory.TabIndex = 0;
		this._labelCategory.Text = "C&ategory:";
		// 
		// _labelFormat
		// 
		this._labelFormat.AutoSize = true;
		this._labelFormat.Location = new Point(130, 8);
		this._labelFormat.Name = "labelFormat";
		this._labelFormat.Size = new Size(42, 13);
		this._labelFormat.TabIndex = 2;
		this._labelFormat.Text = "&Format:";
		// 
		// _listBoxFormat
		// 
		this._listBoxFormat.Dock = DockStyle.Fill;
		this._listBoxFormat.FormattingEnabled = true;
		this._listBoxFormat.IntegralHeight = false;
		this._listBoxFormat.Location = new Point(130, 24);
		this._listBoxFormat.Name = "listBoxFormat";
		this._listBoxFormat.ScrollAlwaysVisible = true;
		this._listBoxFormat.Size = new Size(339, 419);
		this._listBoxFormat.TabIndex = 3;
		// 
		// _textBoxFormat
		// 
		this._textBoxFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this._textBoxFormat.Location = new Point(130, 449);
		this._textBoxFormat.Name = "textBoxFormat";
		this._textBoxFormat.Size = new Size(339, 20);
		this._textBoxFormat.TabIndex = 4;
		// 
		// _tableLayoutPanelLeft
		// 
		this._tableLayoutPanelLeft.AutoSize = true;
		this._tableLayoutPanelLeft.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelLeft.ColumnCount = 1;
		this._tableLayoutPanelLeft.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelLeft.Controls.Add(this._listBoxCategory, 0, 0);
		this._tableLayoutPanelLeft.Controls.Add(this._checkBoxLinked, 0, 2);
		this._tableLayoutPanelLeft.Location = new Point(8, 21);
		this._tableLayoutPanelLeft.Margin = new Padding(0);
		this._tableLayoutPanelLeft.Name = "tableLayoutPanelLeft";
		this._tableLayoutPanelLeft.RowCount = 3;
		this._tableLayoutPanelLeft.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelLeft.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
		this._tableLayoutPanelLeft.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelLeft.Size = new Size(114, 171);
		this._tableLayoutPanelLeft.TabIndex = 5;
		// 
		// _listBoxCategory
		// 
		this._listBoxCategory.FormattingEnabled = true;
		this._listBoxCategory.Location = new Point(3, 3);
		this._listBoxCategory.Name = "listBoxCategory";
		this._listBoxCategory.Size = new Size(108, 134);
		this._listBoxCategory.TabIndex = 1;
		// 
		// _checkBoxLinked
		// 
		this._checkBoxLinked.AutoSize = true;
		this._checkBoxLinked.Location = new Point(3, 151);
		this._checkBoxLinked.Name = "checkBoxLinked";
		this._checkBoxLinked.Size = new Size(105, 17);
		this._checkBoxLinked.TabIndex = 2;
		this._checkBoxLinked.Text = "&Linked to source";
		this._checkBoxLinked.UseVisualStyleBackColor = true;
		// 
		// NumberFormatPanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this._tableLayoutPanelMain);
		this.Name = "PanelNumberFormat";
		this.Size = new Size(480, 480);
		this._tableLayoutPanelMain.ResumeLayout(false);
		this._tableLayoutPanelMain.PerformLayout();
		this._tableLayoutPanelLeft.ResumeLayout(false);
		this._tableLayoutPanelLeft.PerformLayout();
		this.ResumeLayout(false);
	}
}
