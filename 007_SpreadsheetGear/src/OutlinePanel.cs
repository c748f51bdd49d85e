/*
 * Edits where a worksheet's outline places summary rows and columns, using two check boxes.
 * SetWorksheet stores the worksheet, and ApplyChangesCore maps the outline's SummaryRow and
 * SummaryColumn onto the check states. Each CheckedChanged event passes through base.HandleChange
 * on its way back to the outline via ApplyValue. RefreshEnabled disables both boxes while the
 * sheet's contents are protected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

internal class OutlinePanel : OptionsPanelBase
{
	IWorksheet _worksheet = null;

	IContainer components = null;
	TableLayoutPanel _tableLayoutPanelMain;
	TableLayoutPanel _tableLayoutPanelOutline;
	CheckBox _checkBoxSummaryColumn;
	CheckBox _checkBoxSummaryRow;
	LineLabel _lineLabelDirection;

	#region Instance Constructor

	public OutlinePanel()
		: this(null)
	{
	}

	internal OutlinePanel(PanelContext scope)
		: base(scope)
	{
		this.InitializeComponent();
	}

	#endregion

	#region Method Overrides

	internal override void RefreshEnabled()
	{
		base.RefreshEnabled();
		// Only narrows enabling when the base left the panel enabled, and _worksheet must be set
		// by then.
		if (this.Enabled)
		{
			_checkBoxSummaryRow.Enabled = !_worksheet.ProtectContents;
			_checkBoxSummaryColumn.Enabled = !_worksheet.ProtectContents;
		}
	}


	#region SetInfo/OnSetInfo

	/// <summary>
	/// Sets the IWorksheet used to populate the editor.
	/// </summary>
	/// <param name="worksheet">New value.</param>
	internal void SetWorksheet(IWorksheet worksheet)
	{
		_worksheet = worksheet;
		base.Commit();
	}

	internal override void ApplyChangesCore()
	{
		_checkBoxSummaryRow.Checked = Outline.SummaryRow == SummaryRow.Below;
		_checkBoxSummaryColumn.Checked = Outline.SummaryColumn == SummaryColumn.Right;
	}

	internal override void ApplyValue(object sender)
	{
		// Each box is a two-state switch. Checked writes Below or Right, and unchecked writes
		// Above or Left, matching the test in ApplyChangesCore.
		if (sender == _checkBoxSummaryRow)
			Outline.SummaryRow = _checkBoxSummaryRow.Checked ? SummaryRow.Below : SummaryRow.Above;
		else if (sender == _checkBoxSummaryColumn)
			Outline.SummaryColumn = _checkBoxSummaryColumn.Checked ? SummaryColumn.Right : SummaryColumn.Left;
	}

	#endregion		

	#endregion

	#region Event Handlers

	private void handleCheckBoxCheckedChanged(object sender, EventArgs e)
	{
	    base.HandleChange(sender);
	}

	#endregion

	#region Internal Properties

	/// <summary>
	/// Reads _worksheet on every access, so it follows whichever worksheet SetWorksheet last
	/// stored.
	/// </summary>
	IOutline Outline	// Helper
	{
		get { return _worksheet.Outline; }
	}

	internal override string GetTitle()
	{
		return "Select outline options";
	}

	#endregion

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
		this._tableLayoutPanelOutline = new TableLayoutPanel();
		this._checkBoxSummaryColumn = new CheckBox();
		this._checkBoxSummaryRow = new CheckBox();
		this._lineLabelDirection = new LineLabel();
		this._tableLayoutPanelMain.SuspendLayout();
		this._tableLayoutPanelOutline.SuspendLayout();
		this.SuspendLayout();
		// 
		// _tableLayoutPanelMain
		// 
		this._tableLayoutPanelMain.ColumnCount = 1;
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelOutline, 0, 1);
		this._tableLayoutPanelMain.Controls.Add(this._lineLabelDirection, 0, 0);
		this._tableLayoutPanelMain.Dock = DockStyle.Fill;
		this._tableLayoutPanelMain.Location = new Point(0, 0);
		this._tableLayoutPanelMain.Margin = new Padding(0);
		this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this._tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this._tableLayoutPanelMain.RowCount = 2;
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelMain.Size = new Size(480, 480);
		this._tableLayoutPanelMain.TabIndex = 0;
		// 
		// _tableLayoutPanelOutline
		// 
		this._tableLayoutPanelOutline.AutoSize = true;
		this._tableLayoutPanelOutline.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelOutline.ColumnCount = 1;
		this._tableLayoutPanelOutline.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelOutline.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
		this._tableLayoutPanelOutline.Controls.Add(this._checkBoxSummaryRow, 0, 0);
		this._tableLayoutPanelOutline.Controls.Add(this._checkBoxSummaryColumn, 0, 1);
		this._tableLayoutPanelOutline.Location = new Point(11, 29);
		this._tableLayoutPanelOutline.Name = "tableLayoutPanelOutline";
		this._tableLayoutPanelOutline.RowCount = 2;
		this._tableLayoutPanelOutline.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelOutline.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelOutline.Size = new Size(252, 46);
		this._tableLayoutPanelOutline.TabIndex = 8;
		// 
		// _checkBoxSummaryColumn
		// 
		this._checkBoxSummaryColumn.AutoSize = true;
		this._checkBoxSummaryColumn.Location = new Point(3, 26);
		this._checkBoxSummaryColumn.Name = "checkBoxSummaryColumn";
		this._checkBoxSummaryColumn.Size = new Size(246, 17);
		this._checkBoxSummaryColumn.TabIndex = 1;
		this._checkBoxSummaryColumn.Text = "Summary columns to the &right of detail columns";
		this._checkBoxSummaryColumn.UseVisualStyleBackColor = true;
		this._checkBoxSummaryColumn.CheckedChanged += new EventHandler(this.handleCheckBoxCheckedChanged);
		// 
		// _checkBoxSummaryRow
		// 
		this._checkBoxSummaryRow.AutoSize = true;
		this._checkBoxSummaryRow.Location = new Point(3, 3);
		this._checkBoxSummaryRow.Name = "checkBoxSummaryRow";
		this._checkBoxSummaryRow.Size = new Size(178, 17);
		this._checkBoxSummaryRow.TabIndex = 0;
		this._checkBoxSummaryRow.Text = "Summary rows &below detail rows";
		this._checkBoxSummaryRow.UseVisualStyleBackColor = true;
		this._checkBoxSummaryRow.CheckedChanged += new EventHandler(this.handleCheckBoxCheckedChanged);
		// 
		// _lineLabelDirection
		// 
		this._lineLabelDirection.Dock = DockStyle.Top;
		this._lineLabelDirection.Location = new Point(11, 8);
		this._lineLabelDirection.Name = "lineLabelDirection";
		this._lineLabelDirection.Size = new Size(458, 15);
		this._lineLabelDirection.TabIndex = 7;
		this._lineLabelDirection.TabStop = false;
		this._lineLabelDirection.Text = "Direction";
		// 
		// OutlinePanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this._tableLayoutPanelMain);
		this.Name = "PanelOutline";
		this.Size = new Size(480, 480);
		this._tableLayoutPanelMain.ResumeLayout(false);
		this._tableLayoutPanelMain.PerformLayout();
		this._tableLayoutPanelOutline.ResumeLayout(false);
		this._tableLayoutPanelOutline.PerformLayout();
		this.ResumeLayout(false);
	}
}
