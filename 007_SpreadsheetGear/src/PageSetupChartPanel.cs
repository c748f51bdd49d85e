/*
 * Lets a dialog page edit the black-and-white print flag of a printable target and start printing
 * or a preview of it. The owner supplies the target through SetPrintable, ApplyChangesCore copies
 * the flag from the target's page setup into the check box, and ApplyValue writes the check box
 * back. Check box changes are passed to the base HandleChange. Without a target, the panel
 * disables itself and skips every read and write.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

internal class PageSetupChartPanel : OptionsPanelBase
{
    private IPrintable printable;
    private IContainer components;
    private TableLayoutPanel tableLayoutPanelMain;
    private LineLabel lineLabelPrintOptions;
    private TableLayoutPanel tableLayoutPanelPrintOptions;
    private TableLayoutPanel tableLayoutPanelPrint;
    private Button buttonPrint;
    private Button buttonPrintPreview;
    private CheckBox checkBoxBlackWhite;

    private bool HasPrintable
    {
        get
        {
            return this.printable != null;
        }
    }

    private IPageSetup PageSetup
    {
        get
        {
            return SpreadsheetUiHelpers.GetPageSetup(this.printable);
        }
    }

    public PageSetupChartPanel()
        : this(null)
    {
    }

    internal PageSetupChartPanel(PanelContext context)
        : base(context)
    {
        this.InitializeComponent();
    }

    internal override void RefreshEnabled()
    {
        base.RefreshEnabled();
        // The &= keeps the base decision and adds one condition: with no printable the panel is
        // disabled, but a printable never re-enables a panel the base turned off.
        this.Enabled &= this.HasPrintable;
    }

    internal void SetPrintable(IPrintable printable)
    {
        // The field is set before Commit, so anything the base reaches from Commit through these
        // overrides reads the new target.
        this.printable = printable;
        base.Commit();
    }

    internal override void ApplyChangesCore()
    {
        // The && short-circuits, so with no printable the box is unchecked and GetPageSetup is
        // never called with null.
        this.checkBoxBlackWhite.Checked = this.HasPrintable && this.PageSetup.BlackAndWhite;
    }

    internal override void ApplyValue(object control)
    {
        if (this.HasPrintable && control == this.checkBoxBlackWhite)
        {
            this.PageSetup.BlackAndWhite = this.checkBoxBlackWhite.Checked;
        }
    }

    internal override string GetTitle()
    {
        return "Select or enter page setup options";
    }

    private void OnPrintClick(object sender, EventArgs e)
    {
        this.PrintItem(this.printable, false, true);
    }

    private void OnPrintPreviewClick(object sender, EventArgs e)
    {
        this.PrintItem(this.printable, true, false);
    }

    private void OnCheckBoxChanged(object sender, EventArgs e)
    {
        base.HandleChange(sender);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The button stack spans both rows of the main table's auto-sized third column, and its
    /// 5-pixel middle row spaces the two buttons.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new TableLayoutPanel();
        this.lineLabelPrintOptions = new LineLabel();
        this.tableLayoutPanelPrintOptions = new TableLayoutPanel();
        this.tableLayoutPanelPrint = new TableLayoutPanel();
        this.buttonPrint = new Button();
        this.buttonPrintPreview = new Button();
        this.checkBoxBlackWhite = new CheckBox();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelPrintOptions.SuspendLayout();
        this.tableLayoutPanelPrint.SuspendLayout();
        this.SuspendLayout();
        this.tableLayoutPanelMain.ColumnCount = 3;
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelPrintOptions, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrint, 2, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrintOptions, 0, 1);
        this.tableLayoutPanelMain.Dock = DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new Point(0, 0);
        this.tableLayoutPanelMain.Margin = new Padding(0);
        this.tableLayoutPanelMain.MinimumSize = new Size(372, 220);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new Padding(8, 5, 8, 8);
        this.tableLayoutPanelMain.RowCount = 2;
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.Size = new Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        this.lineLabelPrintOptions.Dock = DockStyle.Top;
        this.lineLabelPrintOptions.Location = new Point(11, 8);
        this.lineLabelPrintOptions.Name = "lineLabelPrintOptions";
        this.lineLabelPrintOptions.Size = new Size(362, 15);
        this.lineLabelPrintOptions.TabIndex = 2;
        this.lineLabelPrintOptions.TabStop = false;
        this.lineLabelPrintOptions.Text = "Print options";
        this.tableLayoutPanelPrintOptions.AutoSize = true;
        this.tableLayoutPanelPrintOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelPrintOptions.ColumnCount = 1;
        this.tableLayoutPanelPrintOptions.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelPrintOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
        this.tableLayoutPanelPrintOptions.Controls.Add(this.checkBoxBlackWhite, 0, 0);
        this.tableLayoutPanelPrintOptions.Location = new Point(11, 29);
        this.tableLayoutPanelPrintOptions.Name = "tableLayoutPanelPrintOptions";
        this.tableLayoutPanelPrintOptions.RowCount = 1;
        this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelPrintOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        this.tableLayoutPanelPrintOptions.Size = new Size(108, 23);
        this.tableLayoutPanelPrintOptions.TabIndex = 3;
        this.tableLayoutPanelPrint.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.tableLayoutPanelPrint.AutoSize = true;
        this.tableLayoutPanelPrint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelPrint.ColumnCount = 1;
        this.tableLayoutPanelPrint.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelPrint.Controls.Add(this.buttonPrint, 0, 0);
        this.tableLayoutPanelPrint.Controls.Add(this.buttonPrintPreview, 0, 2);
        this.tableLayoutPanelPrint.Location = new Point(384, 8);
        this.tableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
        this.tableLayoutPanelPrint.RowCount = 3;
        this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelPrint, 2);
        this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
        this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelPrint.Size = new Size(85, 63);
        this.tableLayoutPanelPrint.TabIndex = 7;
        this.buttonPrint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.buttonPrint.AutoSize = true;
        this.buttonPrint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.buttonPrint.Location = new Point(3, 3);
        this.buttonPrint.Name = "buttonPrint";
        this.buttonPrint.Size = new Size(79, 23);
        this.buttonPrint.TabIndex = 0;
        this.buttonPrint.Text = "&Print...";
        this.buttonPrint.UseVisualStyleBackColor = true;
        this.buttonPrint.Click += new EventHandler(this.OnPrintClick);
        this.buttonPrintPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.buttonPrintPreview.AutoSize = true;
        this.buttonPrintPreview.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.buttonPrintPreview.Location = new Point(3, 37);
        this.buttonPrintPreview.Name = "buttonPrintPreview";
        this.buttonPrintPreview.Size = new Size(79, 23);
        this.buttonPrintPreview.TabIndex = 1;
        this.buttonPrintPreview.Text = "Print Previe&w";
        this.buttonPrintPreview.UseVisualStyleBackColor = true;
        this.buttonPrintPreview.Click += new EventHandler(this.OnPrintPreviewClick);
        this.checkBoxBlackWhite.AutoSize = true;
        this.checkBoxBlackWhite.Location = new Point(3, 3);
        this.checkBoxBlackWhite.Name = "checkBoxBlackWhite";
        this.checkBoxBlackWhite.Size = new Size(102, 17);
        this.checkBoxBlackWhite.TabIndex = 1;
        this.checkBoxBlackWhite.Text = "&Black and white";
        this.checkBoxBlackWhite.UseVisualStyleBackColor = true;
        this.checkBoxBlackWhite.CheckedChanged += new EventHandler(this.OnCheckBoxChanged);
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelPageSetupChart";
        this.Size = new Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelPrintOptions.ResumeLayout(false);
        this.tableLayoutPanelPrintOptions.PerformLayout();
        this.tableLayoutPanelPrint.ResumeLayout(false);
        this.tableLayoutPanelPrint.PerformLayout();
        this.ResumeLayout(false);
    }
}
