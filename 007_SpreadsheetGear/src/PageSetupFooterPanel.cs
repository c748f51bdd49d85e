/*
 * Edits the left, center and right footer texts of a printable target's page setup and starts
 * printing or a preview of it. SetPrintable stores the target, ApplyChangesCore fills the three
 * multiline text boxes from the page setup, and ApplyValue writes a single box back to its
 * matching footer property. The boxes are registered with the base through CreateControlBinding,
 * and IsValid accepts any text. Without a target, the panel is disabled and nothing is written.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;

internal class PageSetupFooterPanel : OptionsPanelBase
{
	private IPrintable printable;
	private ControlBinding leftBinding;
	private ControlBinding centerBinding;
	private ControlBinding rightBinding;
	private IContainer components;
	private TableLayoutPanel tableLayoutPanelMain;
	private TableLayoutPanel tableLayoutPanelPrint;
	private Button buttonPrintPreview;
	private Button buttonPrint;
	private Label labelLeft;
	private Label labelCenter;
	private Label labelRight;
	private TextBox textBoxLeft;
	private TextBox textBoxCenter;
	private TextBox textBoxRight;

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

	public PageSetupFooterPanel()
		: this(null)
	{
	}

	internal PageSetupFooterPanel(PanelContext context)
		: base(context)
	{
		this.InitializeComponent();
		// The bindings are created after InitializeComponent because the text boxes do not exist
		// until it runs.
		this.leftBinding = this.CreateControlBinding(this.textBoxLeft, false);
		this.centerBinding = this.CreateControlBinding(this.textBoxCenter, false);
		this.rightBinding = this.CreateControlBinding(this.textBoxRight, false);
	}

	internal override void RefreshEnabled()
	{
		base.RefreshEnabled();
		this.Enabled &= this.HasPrintable;
	}

	internal void SetPrintable(IPrintable printable)
	{
		this.printable = printable;
		base.Commit();
	}

	internal override void ApplyChangesCore()
	{
		string leftFooter;
		string centerFooter;
		string rightFooter;
		if (this.HasPrintable)
		{
			IPageSetup pageSetup = this.PageSetup;
			leftFooter = pageSetup.LeftFooter;
			centerFooter = pageSetup.CenterFooter;
			rightFooter = pageSetup.RightFooter;
		}
		else
		{
			// With no printable, all three boxes are cleared to empty strings instead of keeping
			// text from an earlier target.
			string empty = "";
			rightFooter = empty;
			centerFooter = empty;
			leftFooter = empty;
		}
		this.textBoxLeft.Text = leftFooter;
		this.textBoxCenter.Text = centerFooter;
		this.textBoxRight.Text = rightFooter;
	}

	internal override void ApplyValue(object control)
	{
		// Only the box passed in is written, so editing one footer leaves the other two untouched,
		// and a control that is none of the three boxes changes nothing.
		if (this.HasPrintable)
		{
			IPageSetup pageSetup = this.PageSetup;
			if (control == this.textBoxLeft)
			{
				pageSetup.LeftFooter = this.textBoxLeft.Text;
				return;
			}
			if (control == this.textBoxCenter)
			{
				pageSetup.CenterFooter = this.textBoxCenter.Text;
				return;
			}
			if (control == this.textBoxRight)
			{
				pageSetup.RightFooter = this.textBoxRight.Text;
			}
		}
	}

	internal override bool IsValid(object control)
	{
		return true;
	}

	internal override string GetTitle()
	{
		return "Select or enter page setup options";
	}

	private void OnPrintPreviewClick(object sender, EventArgs e)
	{
		this.PrintItem(this.printable, true, false);
	}

	private void OnPrintClick(object sender, EventArgs e)
	{
		this.PrintItem(this.printable, false, true);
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
	/// The labels and text boxes sit in the wide percent column, and the three text box rows split
	/// the spare height in equal percentages.
	/// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new TableLayoutPanel();
		this.textBoxLeft = new TextBox();
		this.labelLeft = new Label();
		this.labelCenter = new Label();
		this.textBoxRight = new TextBox();
		this.textBoxCenter = new TextBox();
		this.labelRight = new Label();
		this.tableLayoutPanelPrint = new TableLayoutPanel();
		this.buttonPrintPreview = new Button();
		this.buttonPrint = new Button();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelPrint.SuspendLayout();
		this.SuspendLayout();
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
		this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.textBoxLeft, 0, 1);
		this.tableLayoutPanelMain.Controls.Add(this.labelLeft, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.labelCenter, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxRight, 0, 7);
		this.tableLayoutPanelMain.Controls.Add(this.textBoxCenter, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.labelRight, 0, 6);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrint, 2, 0);
		this.tableLayoutPanelMain.Dock = DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new Point(0, 0);
		this.tableLayoutPanelMain.Margin = new Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new Size(372, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new Padding(8);
		this.tableLayoutPanelMain.RowCount = 7;
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
		this.tableLayoutPanelMain.Size = new Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		this.textBoxLeft.Dock = DockStyle.Fill;
		this.textBoxLeft.Location = new Point(11, 24);
		this.textBoxLeft.Multiline = true;
		this.textBoxLeft.Name = "textBoxLeft";
		this.textBoxLeft.Size = new Size(362, 132);
		this.textBoxLeft.TabIndex = 1;
		this.labelLeft.AutoSize = true;
		this.labelLeft.Location = new Point(11, 8);
		this.labelLeft.Name = "labelLeft";
		this.labelLeft.Size = new Size(58, 13);
		this.labelLeft.TabIndex = 0;
		this.labelLeft.Text = "&Left Footer";
		this.labelCenter.AutoSize = true;
		this.labelCenter.Location = new Point(11, 164);
		this.labelCenter.Name = "labelCenter";
		this.labelCenter.Size = new Size(71, 13);
		this.labelCenter.TabIndex = 2;
		this.labelCenter.Text = "&Center Footer";
		this.textBoxRight.Dock = DockStyle.Fill;
		this.textBoxRight.Location = new Point(11, 336);
		this.textBoxRight.Multiline = true;
		this.textBoxRight.Name = "textBoxRight";
		this.textBoxRight.Size = new Size(362, 133);
		this.textBoxRight.TabIndex = 5;
		this.textBoxCenter.Dock = DockStyle.Fill;
		this.textBoxCenter.Location = new Point(11, 180);
		this.textBoxCenter.Multiline = true;
		this.textBoxCenter.Name = "textBoxCenter";
		this.textBoxCenter.Size = new Size(362, 132);
		this.textBoxCenter.TabIndex = 3;
		this.labelRight.AutoSize = true;
		this.labelRight.Location = new Point(11, 320);
		this.labelRight.Name = "labelRight";
		this.labelRight.Size = new Size(65, 13);
		this.labelRight.TabIndex = 4;
		this.labelRight.Text = "&Right Footer";
		this.tableLayoutPanelPrint.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.tableLayoutPanelPrint.AutoSize = true;
		this.tableLayoutPanelPrint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrint.ColumnCount = 1;
		this.tableLayoutPanelPrint.ColumnStyles.Add(new ColumnStyle());
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrintPreview, 0, 2);
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrint, 0, 0);
		this.tableLayoutPanelPrint.Location = new Point(384, 8);
		this.tableLayoutPanelPrint.Margin = new Padding(3, 0, 3, 3);
		this.tableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
		this.tableLayoutPanelPrint.RowCount = 3;
		this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelPrint, 6);
		this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
		this.tableLayoutPanelPrint.RowStyles.Add(new RowStyle());
		this.tableLayoutPanelPrint.Size = new Size(85, 63);
		this.tableLayoutPanelPrint.TabIndex = 6;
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
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelPageSetupFooter";
		this.Size = new Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelPrint.ResumeLayout(false);
		this.tableLayoutPanelPrint.PerformLayout();
		this.ResumeLayout(false);
	}
}
