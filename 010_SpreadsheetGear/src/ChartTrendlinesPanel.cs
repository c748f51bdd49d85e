/*
 * Shows a static instruction panel for chart trendlines: a "Trendlines" header line and a note
 * telling the user to add trendlines from the right-click menu. Both apply hooks are empty, so the
 * panel edits nothing and writes nothing back. GetTitle returns a fixed hint string.
 */
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Designer panel for chart trendlines.
/// </summary>
internal class ChartTrendlinesPanel : OptionsPanelBase
{
	public ChartTrendlinesPanel()
		: this(null)
	{ 
	}

	internal ChartTrendlinesPanel(PanelContext panelHost)
		: base(panelHost)
	{
		this.InitializeComponent();
	}

	#region Internal Methods

	/// <summary>
	/// Nothing on this panel is editable, so applying changes and applying a single value both have
	/// no effect.
	/// </summary>
	internal override void ApplyChangesCore()
	{
	}

	internal override void ApplyValue(object sender)
	{
	}

	#endregion

	#region Private Methods

	internal override string GetTitle()
	{
		return "Right click Trendlines for available actions";
	}

	#endregion

	#region Component Designer generated code

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.labelNotes = new System.Windows.Forms.Label();
		this.lineLabelTrendlines = new LineLabel();
		this.tableLayoutPanelMain.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 1;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.labelNotes, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelTrendlines, 0, 0);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 2;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// labelNotes
		// 
		this.labelNotes.AutoSize = true;
		this.labelNotes.Location = new System.Drawing.Point(11, 29);
		this.labelNotes.Margin = new System.Windows.Forms.Padding(3);
		this.labelNotes.Name = "labelNotes";
		this.labelNotes.Size = new System.Drawing.Size(172, 91);
		this.labelNotes.TabIndex = 1;
		this.labelNotes.Text = 
			"To Add a Trendline:\r\n\r\n" +
			"  Right click on \"Trendlines\",\r\n\r\n" +
			"  Choose \"New Trendline\".\r\n\r\n" +
			"  Set trendline options."
			;
		// 
		// lineLabelTrendlines
		// 
		this.lineLabelTrendlines.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelTrendlines.Location = new System.Drawing.Point(11, 8);
		this.lineLabelTrendlines.Name = "lineLabelTrendlines";
		this.lineLabelTrendlines.Size = new System.Drawing.Size(458, 15);
		this.lineLabelTrendlines.TabIndex = 0;
		this.lineLabelTrendlines.TabStop = false;
		this.lineLabelTrendlines.Text = "Trendlines";
		// 
		// PanelChartTrendlines
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelChartTrendlines";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.ResumeLayout(false);

	}

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	private System.Windows.Forms.Label labelNotes;
	private LineLabel lineLabelTrendlines;
	#endregion
}
