/*
 * Shows the locked and hide-formulas cell protection flags, with a note that worksheet protection
 * must be on for them to matter. Keeping the two check boxes in step with the model is left to a
 * FormatControlBinder.ProtectionCheckBoxes object.
 */
using System.Windows.Forms;
using System.Drawing;
using SpreadsheetGear;
using System.ComponentModel;

class ProtectionPanel : CommandHostControl
{
	readonly FormatControlBinder.ProtectionCheckBoxes protectionCheckBoxes;

	IContainer components;
	TableLayoutPanel tableLayoutPanelMain;
	CheckBox checkBoxLocked;
	CheckBox checkBoxFormulaHidden;
	Label labelNotes;

	public ProtectionPanel() : this(null) { }
	internal ProtectionPanel(PanelHost panelHost)
		: base(panelHost)
	{
		this.InitializeComponent();
		// Created after InitializeComponent so that the check box fields are not null.
		this.protectionCheckBoxes = new FormatControlBinder.ProtectionCheckBoxes(this.GetHost(), this, this.checkBoxLocked, this.checkBoxFormulaHidden);
	}

	/// <summary>
	/// Replaces the base behaviour without calling it, and only reloads the check boxes from the
	/// model.
	/// </summary>
	internal override void RunWithBusyGuard()
	{
		this.protectionCheckBoxes.RefreshFromModel();
	}

	internal override string GetStatusText() { return "Select protection options"; }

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
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.checkBoxLocked = new CheckBox();
		this.labelNotes = new Label();
		this.checkBoxFormulaHidden = new CheckBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.AutoSize = true;
		this.tableLayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMain.ColumnCount = 2;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.checkBoxLocked, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.labelNotes, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.checkBoxFormulaHidden, 0, 1);
		this.tableLayoutPanelMain.Location = new Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8);
		this.tableLayoutPanelMain.RowCount = 4;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.Size = new Size(341, 147);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// checkBoxLocked
		// 
		this.checkBoxLocked.AutoSize = true;
		this.checkBoxLocked.Location = new Point(11, 11);
		this.checkBoxLocked.Name = "checkBoxLocked";
		this.checkBoxLocked.Size = new Size(62, 17);
		this.checkBoxLocked.TabIndex = 0;
		this.checkBoxLocked.Text = "&Locked";
		this.checkBoxLocked.UseVisualStyleBackColor = true;
		// 
		// labelNotes
		// 
		this.labelNotes.AutoSize = true;
		this.tableLayoutPanelMain.SetColumnSpan(this.labelNotes, 2);
		this.labelNotes.Location = new Point(11, 97);
		this.labelNotes.Margin = new Padding(3);
		this.labelNotes.Name = "labelNotes";
		this.labelNotes.Size = new Size(319, 39);
		this.labelNotes.TabIndex = 2;
		this.labelNotes.Text = "You must enable worksheet protection in order for these options to\r\ntake affect.  Use the Workbook Explorer to enable and disable \r\nworksheet protection for any worksheet in a workbook.";
		// 
		// checkBoxFormulaHidden
		// 
		this.checkBoxFormulaHidden.AutoSize = true;
		this.checkBoxFormulaHidden.Location = new Point(11, 34);
		this.checkBoxFormulaHidden.Name = "checkBoxFormulaHidden";
		this.checkBoxFormulaHidden.Size = new Size(93, 17);
		this.checkBoxFormulaHidden.TabIndex = 1;
		this.checkBoxFormulaHidden.Text = "H&ide Formulas";
		this.checkBoxFormulaHidden.UseVisualStyleBackColor = true;
		// 
		// ProtectionPanel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelProtection";
		this.Size = new Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
