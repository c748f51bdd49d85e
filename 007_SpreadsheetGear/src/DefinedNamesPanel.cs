/*
 * Shows a help panel for the defined-names node: a heading plus note text on adding a name.
 * SetDefinedNames stores the INames collection, but the ApplyChangesCore and ApplyValue overrides
 * are empty, so the panel never reads or writes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

internal class DefinedNamesPanel : OptionsPanelBase
{
	INames _names = null;

	IContainer components = null;
	TableLayoutPanel _tableLayoutPanelMain;
	Label _labelNotes;
	LineLabel _lineLabelDefinedNames;

	#region Instance Constructor

	public DefinedNamesPanel()
		: this(null)
	{
	}

	internal DefinedNamesPanel(PanelContext scope)
		: base(scope)
	{
		this.InitializeComponent();
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Sets the INames used to populate the editor.
	/// </summary>
	/// <param name="names">New value.</param>
	internal void SetDefinedNames(INames names)
	{
		_names = names;
		base.Commit();
	}

	/// <summary>
	/// Empty because no control here displays data from _names.
	/// </summary>
	internal override void ApplyChangesCore()
	{
	}

	internal override void ApplyValue(object sender)
	{
	}

	#endregion

	#region Internal Properties

	internal override string GetTitle()
	{
		return "Right click Defined Names for available actions";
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
		this._labelNotes = new Label();
		this._lineLabelDefinedNames = new LineLabel();
		this._tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// _tableLayoutPanelMain
		// 
		this._tableLayoutPanelMain.ColumnCount = 1;
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelMain.Controls.Add(this._labelNotes, 0, 1);
		this._tableLayoutPanelMain.Controls.Add(this._lineLabelDefinedNames, 0, 0);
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
		this._tableLayoutPanelMain.Size = new Size(480, 480);
		this._tableLayoutPanelMain.TabIndex = 0;
		// 
		// _labelNotes
		// 
		this._labelNotes.AutoSize = true;
		this._labelNotes.Location = new Point(11, 29);
		this._labelNotes.Margin = new Padding(3);
		this._labelNotes.Name = "labelNotes";
		this._labelNotes.Size = new Size(353, 26);
		this._labelNotes.TabIndex = 1;
		this._labelNotes.Text = "To Add a Defined Name:\r\n\r\n  Right click on \"Defined Names\",\r\n\r\n  Choose \"New Defined Name\".\r\n\r\n  Type the name of the new defined name.\r\n\r\n  Set the defined name formula.";
		// 
		// _lineLabelDefinedNames
		// 
		this._lineLabelDefinedNames.Dock = DockStyle.Top;
		this._lineLabelDefinedNames.Location = new Point(11, 8);
		this._lineLabelDefinedNames.Name = "lineLabelDefinedNames";
		this._lineLabelDefinedNames.Size = new Size(458, 15);
		this._lineLabelDefinedNames.TabIndex = 0;
		this._lineLabelDefinedNames.TabStop = false;
		this._lineLabelDefinedNames.Text = "Defined names";
		// 
		// DefinedNamesPanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this._tableLayoutPanelMain);
		this.Name = "PanelNames";
		this.Size = new Size(480, 480);
		this._tableLayoutPanelMain.ResumeLayout(false);
		this._tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);
	}
}
