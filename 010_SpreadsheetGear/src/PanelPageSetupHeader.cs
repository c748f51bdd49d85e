/// <summary>
/// A Windows Forms options panel that edits the left, center and right page headers of an
/// IPrintable. ApplyChangesCore copies the three header strings from the page setup into three
/// multiline text boxes, and ApplyValue writes back only the header whose text box raised the
/// change. The printable field is the shared state: reads, writes and both print buttons go through
/// it, and RefreshEnabled disables the panel while it is null. SetPrintable replaces it and then
/// calls the base Commit.
/// </summary>
internal class PanelPageSetupHeader : OptionsPanelBase
{
  private SpreadsheetGear.IPrintable printable;
  private ControlBinding leftBinding;
  private ControlBinding centerBinding;
  private ControlBinding rightBinding;
  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.TableLayoutPanel TableLayoutPanelRightContents;
  private System.Windows.Forms.TableLayoutPanel TableLayoutPanelPrint;
  private System.Windows.Forms.Button PrintPreviewButton;
  private System.Windows.Forms.Button PrintButton;
  private System.Windows.Forms.Label LeftLabel;
  private System.Windows.Forms.Label CenterLabel;
  private System.Windows.Forms.Label RightLabel;
  private System.Windows.Forms.TextBox LeftTextBox;
  private System.Windows.Forms.TextBox MiddleTextBox;
  private System.Windows.Forms.TextBox RightTextBox;

  public PanelPageSetupHeader() : this(null)
  {
  }

  internal PanelPageSetupHeader(PanelContext owner) : base(owner)
  {
    this.InitializeComponent();
    this.leftBinding = this.CreateControlBinding(this.LeftTextBox, false);
    this.centerBinding = this.CreateControlBinding(this.MiddleTextBox, false);
    this.rightBinding = this.CreateControlBinding(this.RightTextBox, false);
  }

  internal override void RefreshEnabled()
  {
    base.RefreshEnabled();
    // The &= keeps any disabled state the base chose and additionally disables the panel when no
    // printable is set.
    this.Enabled &= this.HasPrintable();
  }

  internal void SetPrintable(SpreadsheetGear.IPrintable printable)
  {
    this.printable = printable;
    base.Commit();
  }

  internal override void ApplyChangesCore()
  {
    string text;
    string text2;
    string text3;
    if (this.HasPrintable())
    {
      text = this.GetPageSetup().LeftHeader;
      text2 = this.GetPageSetup().CenterHeader;
      text3 = this.GetPageSetup().RightHeader;
    }
    else
    {
      // With no printable, all three boxes are cleared to empty strings, so no text from an
      // earlier printable remains.
      text3 = (text2 = (text = ""));
    }
    this.LeftTextBox.Text = text;
    this.MiddleTextBox.Text = text2;
    this.RightTextBox.Text = text3;
  }

  internal override void ApplyValue(object sender)
  {
    // A null printable, or a sender that is none of the three boxes, leaves the page setup
    // unchanged.
    if (this.HasPrintable())
    {
      if (sender == this.LeftTextBox)
      {
        this.GetPageSetup().LeftHeader = this.LeftTextBox.Text;
        return;
      }
      if (sender == this.MiddleTextBox)
      {
        this.GetPageSetup().CenterHeader = this.MiddleTextBox.Text;
        return;
      }
      if (sender == this.RightTextBox)
      {
        this.GetPageSetup().RightHeader = this.RightTextBox.Text;
      }
    }
  }

  internal override bool IsValid(object sender)
  {
    // Any header text, including an empty string, is accepted.
    return true;
  }

  internal override string GetTitle()
  {
    return "Select or enter page setup options";
  }

  private bool HasPrintable()
  {
    return this.printable != null;
  }

  private SpreadsheetGear.IPageSetup GetPageSetup()
  {
    return SpreadsheetUiHelpers.GetPageSetup(this.printable);
  }

  private void OnPrintClick(object sender, System.EventArgs e)
  {
    // Print passes (false, true) and preview passes (true, false) as the two flags to PrintItem.
    this.PrintItem(this.printable, false, true);
  }

  private void OnPrintPreviewClick(object sender, System.EventArgs e)
  {
    this.PrintItem(this.printable, true, false);
  }

  protected override void Dispose(bool disposing)
  {
    // Nothing in this class assigns components, so the null check is what guards its disposal.
    if (disposing && this.components != null)
    {
      this.components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// The layout is a grid with labels and text boxes in column 0, a 5-pixel spacer column, and the
  /// print button stack in column 2 spanning 6 rows. Each text-box row takes a third of the
  /// remaining height.
  /// </summary>
  private void InitializeComponent()
  {
    this.TableLayoutPanelRightContents = new System.Windows.Forms.TableLayoutPanel();
    this.LeftTextBox = new System.Windows.Forms.TextBox();
    this.LeftLabel = new System.Windows.Forms.Label();
    this.CenterLabel = new System.Windows.Forms.Label();
    this.RightTextBox = new System.Windows.Forms.TextBox();
    this.MiddleTextBox = new System.Windows.Forms.TextBox();
    this.RightLabel = new System.Windows.Forms.Label();
    this.TableLayoutPanelPrint = new System.Windows.Forms.TableLayoutPanel();
    this.PrintPreviewButton = new System.Windows.Forms.Button();
    this.PrintButton = new System.Windows.Forms.Button();
    this.TableLayoutPanelRightContents.SuspendLayout();
    this.TableLayoutPanelPrint.SuspendLayout();
    this.SuspendLayout();
    this.TableLayoutPanelRightContents.ColumnCount = 3;
    this.TableLayoutPanelRightContents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
    this.TableLayoutPanelRightContents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5f));
    this.TableLayoutPanelRightContents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.TableLayoutPanelRightContents.Controls.Add(this.LeftTextBox, 0, 1);
    this.TableLayoutPanelRightContents.Controls.Add(this.LeftLabel, 0, 0);
    this.TableLayoutPanelRightContents.Controls.Add(this.CenterLabel, 0, 3);
    this.TableLayoutPanelRightContents.Controls.Add(this.RightTextBox, 0, 7);
    this.TableLayoutPanelRightContents.Controls.Add(this.MiddleTextBox, 0, 4);
    this.TableLayoutPanelRightContents.Controls.Add(this.RightLabel, 0, 6);
    this.TableLayoutPanelRightContents.Controls.Add(this.TableLayoutPanelPrint, 2, 0);
    this.TableLayoutPanelRightContents.Dock = System.Windows.Forms.DockStyle.Fill;
    this.TableLayoutPanelRightContents.Location = new System.Drawing.Point(0, 0);
    this.TableLayoutPanelRightContents.Margin = new System.Windows.Forms.Padding(0);
    this.TableLayoutPanelRightContents.MinimumSize = new System.Drawing.Size(372, 220);
    this.TableLayoutPanelRightContents.Name = "tableLayoutPanelMain";
    this.TableLayoutPanelRightContents.Padding = new System.Windows.Forms.Padding(8);
    this.TableLayoutPanelRightContents.RowCount = 7;
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.TableLayoutPanelRightContents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
    this.TableLayoutPanelRightContents.Size = new System.Drawing.Size(480, 480);
    this.TableLayoutPanelRightContents.TabIndex = 0;
    this.LeftTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
    this.LeftTextBox.Location = new System.Drawing.Point(11, 24);
    this.LeftTextBox.Multiline = true;
    this.LeftTextBox.Name = "textBoxLeft";
    this.LeftTextBox.Size = new System.Drawing.Size(362, 132);
    this.LeftTextBox.TabIndex = 1;
    this.LeftLabel.AutoSize = true;
    this.LeftLabel.Location = new System.Drawing.Point(11, 8);
    this.LeftLabel.Name = "labelLeft";
    this.LeftLabel.Size = new System.Drawing.Size(63, 13);
    this.LeftLabel.TabIndex = 0;
    this.LeftLabel.Text = "&Left Header";
    this.CenterLabel.AutoSize = true;
    this.CenterLabel.Location = new System.Drawing.Point(11, 164);
    this.CenterLabel.Name = "labelCenter";
    this.CenterLabel.Size = new System.Drawing.Size(76, 13);
    this.CenterLabel.TabIndex = 2;
    this.CenterLabel.Text = "&Center Header";
    this.RightTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
    this.RightTextBox.Location = new System.Drawing.Point(11, 336);
    this.RightTextBox.Multiline = true;
    this.RightTextBox.Name = "textBoxRight";
    this.RightTextBox.Size = new System.Drawing.Size(362, 133);
    this.RightTextBox.TabIndex = 5;
    this.MiddleTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
    this.MiddleTextBox.Location = new System.Drawing.Point(11, 180);
    this.MiddleTextBox.Multiline = true;
    this.MiddleTextBox.Name = "textBoxCenter";
    this.MiddleTextBox.Size = new System.Drawing.Size(362, 132);
    this.MiddleTextBox.TabIndex = 3;
    this.RightLabel.AutoSize = true;
    this.RightLabel.Location = new System.Drawing.Point(11, 320);
    this.RightLabel.Name = "labelRight";
    this.RightLabel.Size = new System.Drawing.Size(70, 13);
    this.RightLabel.TabIndex = 4;
    this.RightLabel.Text = "&Right Header";
    this.TableLayoutPanelPrint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
    this.TableLayoutPanelPrint.AutoSize = true;
    this.TableLayoutPanelPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.TableLayoutPanelPrint.ColumnCount = 1;
    this.TableLayoutPanelPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.TableLayoutPanelPrint.Controls.Add(this.PrintPreviewButton, 0, 2);
    this.TableLayoutPanelPrint.Controls.Add(this.PrintButton, 0, 0);
    this.TableLayoutPanelPrint.Location = new System.Drawing.Point(384, 8);
    this.TableLayoutPanelPrint.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
    this.TableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
    this.TableLayoutPanelPrint.RowCount = 3;
    this.TableLayoutPanelRightContents.SetRowSpan(this.TableLayoutPanelPrint, 6);
    this.TableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.TableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5f));
    this.TableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.TableLayoutPanelPrint.Size = new System.Drawing.Size(85, 63);
    this.TableLayoutPanelPrint.TabIndex = 6;
    this.PrintPreviewButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.PrintPreviewButton.AutoSize = true;
    this.PrintPreviewButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.PrintPreviewButton.Location = new System.Drawing.Point(3, 37);
    this.PrintPreviewButton.Name = "buttonPrintPreview";
    this.PrintPreviewButton.Size = new System.Drawing.Size(79, 23);
    this.PrintPreviewButton.TabIndex = 1;
    this.PrintPreviewButton.Text = "Print Previe&w";
    this.PrintPreviewButton.UseVisualStyleBackColor = true;
    this.PrintPreviewButton.Click += new System.EventHandler(this.OnPrintPreviewClick);
    this.PrintButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
    this.PrintButton.AutoSize = true;
    this.PrintButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.PrintButton.Location = new System.Drawing.Point(3, 3);
    this.PrintButton.Name = "buttonPrint";
    this.PrintButton.Size = new System.Drawing.Size(79, 23);
    this.PrintButton.TabIndex = 0;
    this.PrintButton.Text = "&Print...";
    this.PrintButton.UseVisualStyleBackColor = true;
    this.PrintButton.Click += new System.EventHandler(this.OnPrintClick);
    base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
    base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Controls.Add(this.TableLayoutPanelRightContents);
    base.Name = "PanelPageSetupHeader";
    base.Size = new System.Drawing.Size(480, 480);
    this.TableLayoutPanelRightContents.ResumeLayout(false);
    this.TableLayoutPanelRightContents.PerformLayout();
    this.TableLayoutPanelPrint.ResumeLayout(false);
    this.TableLayoutPanelPrint.PerformLayout();
    base.ResumeLayout(false);
  }
}
