/*
 * Edits the RefersTo formula of one IName through a single text box. SetDefinedName stores the
 * name, ApplyChangesCore copies its formula into the box and validates, and IsValid and ApplyValue
 * write the text back. _name must be set before ApplyChangesCore or GetTitle runs, since both
 * dereference it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

internal class DefinedNameEditorPanel : OptionsPanelBase
{
	IName _name = null;
	ControlBinding _textBoxValidatorRefersTo = null;

	IContainer components = null;
	TableLayoutPanel _tableLayoutPanelMain;
	LineLabel _lineLabelFormula;
	TableLayoutPanel _tableLayoutPanelFormula;
	Label _labelRefersTo;
	TextBox _textBoxRefersTo;

	#region Instance Constructor

	public DefinedNameEditorPanel()
		: this(null)
	{
	}

	internal DefinedNameEditorPanel(PanelContext scope)
		: base(scope)
	{
		this.InitializeComponent();

		// Created after InitializeComponent, because _textBoxRefersTo is null until then.
		_textBoxValidatorRefersTo = CreateControlBinding(_textBoxRefersTo, true);
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Sets the <see cref="IName"/> used to populate the editor.
	/// </summary>
	/// <param name="name">New value.</param>
	internal void SetDefinedName(IName name)
	{
		_name = name;
		base.Commit();
	}

	internal override void ApplyChangesCore()
	{
		_textBoxRefersTo.Text = _name.RefersTo;
		_textBoxValidatorRefersTo.Validate();
	}

	internal override void ApplyValue(object sender)
	{
		if (sender == _textBoxRefersTo)
		{
			_name.RefersTo = _textBoxRefersTo.Text;
		}
	}

	internal override bool IsValid(object sender)
	{
		bool ok = true;
		try
		{
			TextBox textBox = sender as TextBox;
			string refersTo = textBox.Text;
			// Assigning RefersTo is the validation: a formula the name rejects throws, and the
			// catch turns that into false. Unchanged text skips the write. A non-TextBox sender
			// makes textBox null, which also ends in false.
			if (textBox == _textBoxRefersTo && !string.Equals(_name.RefersTo, refersTo))
			{
				_name.RefersTo = refersTo;
			}
		}
		catch (Exception)
		{
			// Could not set name.
			ok = false;
		}
		return ok;
	}

	#endregion

	#region Internal Properties

	internal override string GetTitle()
	{
		return string.Format("Set defined name options, or right click {0} for available actions", _name.Name);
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
		this._lineLabelFormula = new LineLabel();
		this._tableLayoutPanelFormula = new TableLayoutPanel();
		this._labelRefersTo = new Label();
		this._textBoxRefersTo = new TextBox();
		this._tableLayoutPanelMain.SuspendLayout();
		this._tableLayoutPanelFormula.SuspendLayout();
		this.SuspendLayout();
		// 
		// _tableLayoutPanelMain
		// 
		this._tableLayoutPanelMain.ColumnCount = 1;
		this._tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelMain.Controls.Add(this._lineLabelFormula, 0, 0);
		this._tableLayoutPanelMain.Controls.Add(this._tableLayoutPanelFormula, 0, 1);
		this._tableLayoutPanelMain.Dock = DockStyle.Fill;
		this._tableLayoutPanelMain.Location = new Point(0, 0);
		this._tableLayoutPanelMain.Margin = new Padding(0);
		this._tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this._tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this._tableLayoutPanelMain.RowCount = 2;
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelMain.Size = new Size(480, 480);
		this._tableLayoutPanelMain.TabIndex = 0;
		// 
		// _lineLabelFormula
		// 
		this._lineLabelFormula.Dock = DockStyle.Top;
		this._lineLabelFormula.Location = new Point(11, 8);
		this._lineLabelFormula.Name = "lineLabelFormula";
		this._lineLabelFormula.Size = new Size(458, 15);
		this._lineLabelFormula.TabIndex = 0;
		this._lineLabelFormula.TabStop = false;
		this._lineLabelFormula.Text = "Defined name formula";
		// 
		// _tableLayoutPanelFormula
		// 
		this._tableLayoutPanelFormula.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this._tableLayoutPanelFormula.AutoSize = true;
		this._tableLayoutPanelFormula.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this._tableLayoutPanelFormula.ColumnCount = 3;
		this._tableLayoutPanelFormula.ColumnStyles.Add(new ColumnStyle());
		this._tableLayoutPanelFormula.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this._tableLayoutPanelFormula.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
		this._tableLayoutPanelFormula.Controls.Add(this._labelRefersTo, 0, 0);
		this._tableLayoutPanelFormula.Controls.Add(this._textBoxRefersTo, 1, 0);
		this._tableLayoutPanelFormula.Location = new Point(11, 29);
		this._tableLayoutPanelFormula.Name = "tableLayoutPanelFormula";
		this._tableLayoutPanelFormula.RowCount = 1;
		this._tableLayoutPanelFormula.RowStyles.Add(new RowStyle());
		this._tableLayoutPanelFormula.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
		this._tableLayoutPanelFormula.Size = new Size(458, 26);
		this._tableLayoutPanelFormula.TabIndex = 1;
		// 
		// _labelRefersTo
		// 
		this._labelRefersTo.Anchor = AnchorStyles.Left;
		this._labelRefersTo.AutoSize = true;
		this._labelRefersTo.Location = new Point(3, 6);
		this._labelRefersTo.Name = "labelRefersTo";
		this._labelRefersTo.Size = new Size(53, 13);
		this._labelRefersTo.TabIndex = 0;
		this._labelRefersTo.Text = "&Refers to:";
		// 
		// _textBoxRefersTo
		// 
		this._textBoxRefersTo.Dock = DockStyle.Fill;
		this._textBoxRefersTo.Location = new Point(62, 3);
		this._textBoxRefersTo.Name = "textBoxRefersTo";
		this._textBoxRefersTo.Size = new Size(378, 20);
		this._textBoxRefersTo.TabIndex = 1;
		// 
		// DefinedNameEditorPanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this._tableLayoutPanelMain);
		this.Name = "PanelName";
		this.Size = new Size(480, 480);
		this._tableLayoutPanelMain.ResumeLayout(false);
		this._tableLayoutPanelMain.PerformLayout();
		this._tableLayoutPanelFormula.ResumeLayout(false);
		this._tableLayoutPanelFormula.PerformLayout();
		this.ResumeLayout(false);
	}
}
