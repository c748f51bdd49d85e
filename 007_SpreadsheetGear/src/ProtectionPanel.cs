/*
 * Shows the locked and hide-formulas protection options as two check boxes tied to the host
 * through a protection binder. The binder is built once in the constructor, and Commit only asks
 * it to reload both boxes from the model.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using SpreadsheetGear;

class ProtectionPanel : OptionsPanelBase
{
	public ProtectionPanel() : this(null)
	{}

	internal ProtectionPanel(PanelContext context) : base(context)
	{
		InitializeComponent();
		// Created after InitializeComponent because the binder needs both check boxes to exist.
		protectionBinder = new FormatControlBinder.ProtectionCheckBoxes(GetHost(), this, checkBoxLocked, checkBoxFormulaHidden);
	}

	internal override void Commit()
	{
		// Replaces the base Commit entirely; the base version is never called.
		protectionBinder.RefreshFromModel();
	}

	internal override string GetTitle() { return "Select protection options"; }

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	#region Windows Forms Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.checkBoxLocked = new System.Windows.Forms.CheckBox();
		this.labelNotes = new System.Windows.Forms.Label();
		this.checkBoxFormulaHidden = new System.Windows.Forms.CheckBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.AutoSize = true;
		this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelMain.ColumnCount = 2;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.checkBoxLocked, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.labelNotes, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.checkBoxFormulaHidden, 0, 1);
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.RowCount = 4;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(341, 147);
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// checkBoxLocked
		// 
		this.checkBoxLocked.AutoSize = true;
		this.checkBoxLocked.Location = new System.Drawing.Point(11, 11);
		this.checkBoxLocked.Name = "checkBoxLocked";
		this.checkBoxLocked.Size = new System.Drawing.Size(62, 17);
		this.checkBoxLocked.TabIndex = 0;
		this.checkBoxLocked.Text = "&Locked";
		this.checkBoxLocked.UseVisualStyleBackColor = true;
		// 
		// labelNotes
		// 
		this.labelNotes.AutoSize = true;
		this.tableLayoutPanelMain.SetColumnSpan(this.labelNotes, 2);
		this.labelNotes.Location = new System.Drawing.Point(11, 97);
		this.labelNotes.Margin = new System.Windows.Forms.Padding(3);
		this.labelNotes.Name = "labelNotes";
		this.labelNotes.Size = new System.Drawing.Size(319, 39);
		this.labelNotes.TabIndex = 2;
		this.labelNotes.Text = "You must enable worksheet protection in order for these options to\r\ntake affect.  Use the Workbook Explorer to enable and disable \r\nworksheet protection for any worksheet in a workbook.";
		// 
		// checkBoxFormulaHidden
		// 
		this.checkBoxFormulaHidden.AutoSize = true;
		this.checkBoxFormulaHidden.Location = new System.Drawing.Point(11, 34);
		this.checkBoxFormulaHidden.Name = "checkBoxFormulaHidden";
		this.checkBoxFormulaHidden.Size = new System.Drawing.Size(93, 17);
		this.checkBoxFormulaHidden.TabIndex = 1;
		this.checkBoxFormulaHidden.Text = "H&ide Formulas";
		this.checkBoxFormulaHidden.UseVisualStyleBackColor = true;
		// 
		// PanelProtection
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelProtection";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion

	FormatControlBinder.ProtectionCheckBoxes protectionBinder;
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	private System.Windows.Forms.CheckBox checkBoxLocked;
	private System.Windows.Forms.CheckBox checkBoxFormulaHidden;
	private System.Windows.Forms.Label labelNotes;
}
