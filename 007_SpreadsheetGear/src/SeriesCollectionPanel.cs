/*
 * Shows a fixed heading and step-by-step text on adding a series through the right-click menu.
 * ApplyChangesCore and ApplyValue are empty, so this panel shows text and never writes anything to
 * a chart.
 */
using System.Drawing;
using System.Windows.Forms;

internal class SeriesCollectionPanel : OptionsPanelBase
{
	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;

	private System.Windows.Forms.Label labelNotes;

	private LineLabel lineLabelSeriesCollection;

	public SeriesCollectionPanel()
		: this(null)
	{
	}

	internal SeriesCollectionPanel(PanelContext context)
		: base(context)
	{
		InitializeComponent();
	}

	internal override void ApplyChangesCore()
	{
	}

	internal override void ApplyValue(object control)
	{
	}

	internal override string GetTitle()
	{
		return "Right click Series for available actions";
	}

	protected override void Dispose(bool disposing)
	{
		// The components container is disposed only on an explicit Dispose call, not during
		// finalization.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		tableLayoutPanelMain = new TableLayoutPanel();
		labelNotes = new Label();
		lineLabelSeriesCollection = new LineLabel();
		tableLayoutPanelMain.SuspendLayout();
		SuspendLayout();
		tableLayoutPanelMain.ColumnCount = 1;
		tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tableLayoutPanelMain.Controls.Add(labelNotes, 0, 1);
		tableLayoutPanelMain.Controls.Add(lineLabelSeriesCollection, 0, 0);
		tableLayoutPanelMain.Dock = DockStyle.Fill;
		tableLayoutPanelMain.Location = new Point(0, 0);
		tableLayoutPanelMain.Margin = new Padding(0);
		tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
		tableLayoutPanelMain.RowCount = 2;
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		tableLayoutPanelMain.Size = new Size(480, 480);
		tableLayoutPanelMain.TabIndex = 0;
		labelNotes.AutoSize = true;
		labelNotes.Location = new Point(11, 29);
		labelNotes.Margin = new Padding(3);
		labelNotes.Name = "labelNotes";
		labelNotes.Size = new Size(172, 91);
		labelNotes.TabIndex = 1;
		labelNotes.Text = "To Add a Series:\r\n\r\n  Right click on \"Series\",\r\n\r\n  Choose \"New Series\".\r\n\r\n  Set series options.";
		lineLabelSeriesCollection.Dock = DockStyle.Top;
		lineLabelSeriesCollection.Location = new Point(11, 8);
		lineLabelSeriesCollection.Name = "lineLabelSeriesCollection";
		lineLabelSeriesCollection.Size = new Size(458, 15);
		lineLabelSeriesCollection.TabIndex = 0;
		lineLabelSeriesCollection.TabStop = false;
		lineLabelSeriesCollection.Text = "Series collection";
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(tableLayoutPanelMain);
		Name = "PanelChartSeriesCollection";
		Size = new Size(480, 480);
		tableLayoutPanelMain.ResumeLayout(false);
		tableLayoutPanelMain.PerformLayout();
		ResumeLayout(false);
	}
}
