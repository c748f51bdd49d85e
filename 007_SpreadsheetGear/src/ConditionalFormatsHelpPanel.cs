/*
 * Help panel showing a "Conditional Formats" heading and fixed instructions for adding a
 * conditional format through the right-click menu; it has no inputs of its own.
 */
using System.Windows.Forms;

internal class ConditionalFormatsHelpPanel : OptionsPanelBase
{
	private System.ComponentModel.IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private Label labelNotes;
	private LineLabel lineLabelConditionalFormats;

	public ConditionalFormatsHelpPanel() : this(null)
	{
	}

	internal ConditionalFormatsHelpPanel(PanelContext context) 
		: base(context)
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Empty because the panel holds only fixed text, with no value to copy into its controls.
	/// </summary>
	internal override void ApplyChangesCore()
	{
		//nop
	}

	internal override string GetTitle()
	{
		return "Right click Conditional Formats for available actions";
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.labelNotes = new Label();
		this.lineLabelConditionalFormats = new LineLabel();
		this.tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.labelNotes, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelConditionalFormats, 0, 0);
		this.tableLayoutPanelMain.Dock = DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 2;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// labelNotes
		// 
		this.labelNotes.AutoSize = true;
		this.labelNotes.Location = new System.Drawing.Point(11, 29);
		this.labelNotes.Margin = new Padding(3);
		this.labelNotes.Name = "labelNotes";
		this.labelNotes.Size = new System.Drawing.Size(231, 13);
		this.labelNotes.TabIndex = 1;
		this.labelNotes.Text = "To Add a Conditional Format:\r\n\r\n  Right click on \"Conditional Formats\",\r\n\r\n  Choose \"New Conditional Format\".\r\n\r\n  Set conditional format options.";
		// 
		// lineLabelConditionalFormats
		// 
		this.lineLabelConditionalFormats.Dock = DockStyle.Top;
		this.lineLabelConditionalFormats.Location = new System.Drawing.Point(11, 8);
		this.lineLabelConditionalFormats.Name = "lineLabelConditionalFormats";
		this.lineLabelConditionalFormats.Size = new System.Drawing.Size(458, 15);
		this.lineLabelConditionalFormats.TabIndex = 0;
		this.lineLabelConditionalFormats.TabStop = false;
		this.lineLabelConditionalFormats.Text = "Conditional Formats";
		// 
		// PanelConditionalFormats
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelConditionalFormats";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);
	}
}
