using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SpreadsheetGear;

partial class PageSetupMarginsPanel
{
	#region Designer

	private IPrintable          iPrintable;
    AngleBinding                iNumericUpDownTopMarginLatestValue;
    AngleBinding                iNumericUpDownLeftMarginLatestValue;
    AngleBinding                iNumericUpDownHeaderMarginLatestValue;
    AngleBinding                iNumericUpDownBottomMarginLatestValue;
    AngleBinding                iNumericUpDownRightMarginLatestValue;
    AngleBinding                iNumericUpDownFooterMarginLatestValue;

    private System.ComponentModel.IContainer iComponents = null;
    private System.Windows.Forms.TableLayoutPanel iTableLayoutPanelMain;
    private LineLabel iLineLabelMargins;
    private LineLabel iLineLabelCenterOnPage;
    private System.Windows.Forms.TableLayoutPanel iTableLayoutPanelPrint;
    private System.Windows.Forms.Button iButtonPrint;
    private System.Windows.Forms.Button iButtonPrintPreview;
    private System.Windows.Forms.TableLayoutPanel iTableLayoutPanelMargins;
    private System.Windows.Forms.Label iLabelTop;
    private System.Windows.Forms.Label iLabelLeft;
    private System.Windows.Forms.Label iLabelRight;
    private System.Windows.Forms.Label iLabelFooter;
    private System.Windows.Forms.Label iLabelHeader;
    private System.Windows.Forms.Label iLabelBottom;
    private System.Windows.Forms.NumericUpDown iNumericUpDownTopMargin;
    private System.Windows.Forms.NumericUpDown iNumericUpDownLeftMargin;
    private System.Windows.Forms.NumericUpDown iNumericUpDownRightMargin;
    private System.Windows.Forms.NumericUpDown iNumericUpDownFooterMargin;
    private System.Windows.Forms.NumericUpDown iNumericUpDownHeaderMargin;
    private System.Windows.Forms.NumericUpDown iNumericUpDownBottomMargin;
    private System.Windows.Forms.TableLayoutPanel iTableLayoutPanelCenterOnPage;
    private System.Windows.Forms.CheckBox iCheckBoxCenterHorizontal;
    private System.Windows.Forms.CheckBox iCheckBoxCenterVertical;

    #region Method InitializeComponent
    private void InitializeComponent()
    {
        this.iTableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.iTableLayoutPanelPrint = new System.Windows.Forms.TableLayoutPanel();
        this.iButtonPrint = new System.Windows.Forms.Button();
        this.iButtonPrintPreview = new System.Windows.Forms.Button();
        this.iLineLabelMargins = new LineLabel();
        this.iLineLabelCenterOnPage = new LineLabel();
        this.iTableLayoutPanelMargins = new System.Windows.Forms.TableLayoutPanel();
        this.iLabelTop = new System.Windows.Forms.Label();
        this.iLabelLeft = new System.Windows.Forms.Label();
        this.iLabelRight = new System.Windows.Forms.Label();
        this.iLabelFooter = new System.Windows.Forms.Label();
        this.iNumericUpDownTopMargin = new System.Windows.Forms.NumericUpDown();
        this.iNumericUpDownLeftMargin = new System.Windows.Forms.NumericUpDown();
        this.iNumericUpDownRightMargin = new System.Windows.Forms.NumericUpDown();
        this.iNumericUpDownFooterMargin = new System.Windows.Forms.NumericUpDown();
        this.iLabelHeader = new System.Windows.Forms.Label();
        this.iNumericUpDownHeaderMargin = new System.Windows.Forms.NumericUpDown();
        this.iLabelBottom = new System.Windows.Forms.Label();
        this.iNumericUpDownBottomMargin = new System.Windows.Forms.NumericUpDown();
        this.iTableLayoutPanelCenterOnPage = new System.Windows.Forms.TableLayoutPanel();
        this.iCheckBoxCenterHorizontal = new System.Windows.Forms.CheckBox();
        this.iCheckBoxCenterVertical = new System.Windows.Forms.CheckBox();
        this.iTableLayoutPanelMain.SuspendLayout();
        this.iTableLayoutPanelPrint.SuspendLayout();
        this.iTableLayoutPanelMargins.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownTopMargin)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownLeftMargin)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownRightMargin)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownFooterMargin)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownHeaderMargin)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownBottomMargin)).BeginInit();
        this.iTableLayoutPanelCenterOnPage.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.iTableLayoutPanelMain.ColumnCount = 3;
        this.iTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.iTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.iTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelMain.Controls.Add(this.iTableLayoutPanelPrint, 2, 0);
        this.iTableLayoutPanelMain.Controls.Add(this.iLineLabelMargins, 0, 0);
        this.iTableLayoutPanelMain.Controls.Add(this.iLineLabelCenterOnPage, 0, 3);
        this.iTableLayoutPanelMain.Controls.Add(this.iTableLayoutPanelMargins, 0, 1);
        this.iTableLayoutPanelMain.Controls.Add(this.iTableLayoutPanelCenterOnPage, 0, 4);
        this.iTableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.iTableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.iTableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.iTableLayoutPanelMain.MinimumSize = new System.Drawing.Size(372, 220);
        this.iTableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.iTableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
        this.iTableLayoutPanelMain.RowCount = 5;
        this.iTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.iTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.iTableLayoutPanelMain.TabIndex = 0;
        // 
        // tableLayoutPanelPrint
        // 
        this.iTableLayoutPanelPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.iTableLayoutPanelPrint.AutoSize = true;
        this.iTableLayoutPanelPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.iTableLayoutPanelPrint.ColumnCount = 1;
        this.iTableLayoutPanelPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelPrint.Controls.Add(this.iButtonPrint, 0, 0);
        this.iTableLayoutPanelPrint.Controls.Add(this.iButtonPrintPreview, 0, 2);
        this.iTableLayoutPanelPrint.Location = new System.Drawing.Point(384, 8);
        this.iTableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
        this.iTableLayoutPanelPrint.RowCount = 3;
        this.iTableLayoutPanelMain.SetRowSpan(this.iTableLayoutPanelPrint, 5);
        this.iTableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.iTableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelPrint.Size = new System.Drawing.Size(85, 63);
        this.iTableLayoutPanelPrint.TabIndex = 4;
        // 
        // buttonPrint
        // 
        this.iButtonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.iButtonPrint.AutoSize = true;
        this.iButtonPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.iButtonPrint.Location = new System.Drawing.Point(3, 3);
        this.iButtonPrint.Name = "buttonPrint";
        this.iButtonPrint.Size = new System.Drawing.Size(79, 23);
        this.iButtonPrint.TabIndex = 0;
        this.iButtonPrint.Text = "&Print...";
        this.iButtonPrint.UseVisualStyleBackColor = true;
        this.iButtonPrint.Click += new System.EventHandler(this.iButtonPrint_Click);
        // 
        // buttonPrintPreview
        // 
        this.iButtonPrintPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.iButtonPrintPreview.AutoSize = true;
        this.iButtonPrintPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.iButtonPrintPreview.Location = new System.Drawing.Point(3, 37);
        this.iButtonPrintPreview.Name = "buttonPrintPreview";
        this.iButtonPrintPreview.Size = new System.Drawing.Size(79, 23);
        this.iButtonPrintPreview.TabIndex = 1;
        this.iButtonPrintPreview.Text = "Print Previe&w";
        this.iButtonPrintPreview.UseVisualStyleBackColor = true;
        this.iButtonPrintPreview.Click += new System.EventHandler(this.iButtonPreview_Click);
        // 
        // iLineLabelMargins
        // 
        this.iLineLabelMargins.Dock = System.Windows.Forms.DockStyle.Top;
        this.iLineLabelMargins.Location = new System.Drawing.Point(11, 8);
        this.iLineLabelMargins.Name = "lineLabelMargins";
        this.iLineLabelMargins.Size = new System.Drawing.Size(362, 15);
        this.iLineLabelMargins.TabIndex = 0;
        this.iLineLabelMargins.TabStop = false;
        this.iLineLabelMargins.Text = "Margins";
        // 
        // iLineLabelCenterOnPage
        // 
        this.iLineLabelCenterOnPage.Dock = System.Windows.Forms.DockStyle.Top;
        this.iLineLabelCenterOnPage.Location = new System.Drawing.Point(11, 123);
        this.iLineLabelCenterOnPage.Name = "lineLabelCenterOnPage";
        this.iLineLabelCenterOnPage.Size = new System.Drawing.Size(362, 15);
        this.iLineLabelCenterOnPage.TabIndex = 2;
        this.iLineLabelCenterOnPage.TabStop = false;
        this.iLineLabelCenterOnPage.Text = "Center printed pages";
        // 
        // tableLayoutPanelMargins
        // 
        this.iTableLayoutPanelMargins.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.iTableLayoutPanelMargins.AutoSize = true;
        this.iTableLayoutPanelMargins.ColumnCount = 5;
        this.iTableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.iTableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelMargins.Controls.Add(this.iLabelTop, 0, 0);
        this.iTableLayoutPanelMargins.Controls.Add(this.iLabelLeft, 0, 1);
        this.iTableLayoutPanelMargins.Controls.Add(this.iLabelRight, 3, 1);
        this.iTableLayoutPanelMargins.Controls.Add(this.iLabelFooter, 3, 2);
        this.iTableLayoutPanelMargins.Controls.Add(this.iNumericUpDownTopMargin, 1, 0);
        this.iTableLayoutPanelMargins.Controls.Add(this.iNumericUpDownLeftMargin, 1, 1);
        this.iTableLayoutPanelMargins.Controls.Add(this.iNumericUpDownRightMargin, 4, 1);
        this.iTableLayoutPanelMargins.Controls.Add(this.iNumericUpDownFooterMargin, 4, 2);
        this.iTableLayoutPanelMargins.Controls.Add(this.iLabelHeader, 3, 0);
        this.iTableLayoutPanelMargins.Controls.Add(this.iNumericUpDownHeaderMargin, 4, 0);
        this.iTableLayoutPanelMargins.Controls.Add(this.iLabelBottom, 0, 2);
        this.iTableLayoutPanelMargins.Controls.Add(this.iNumericUpDownBottomMargin, 1, 2);
        this.iTableLayoutPanelMargins.Location = new System.Drawing.Point(11, 29);
        this.iTableLayoutPanelMargins.Name = "tableLayoutPanelMargins";
        this.iTableLayoutPanelMargins.RowCount = 3;
        this.iTableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelMargins.Size = new System.Drawing.Size(246, 78);
        this.iTableLayoutPanelMargins.TabIndex = 1;
        // 
        // labelTop
        // 
        this.iLabelTop.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.iLabelTop.AutoSize = true;
        this.iLabelTop.Location = new System.Drawing.Point(3, 6);
        this.iLabelTop.Name = "labelTop";
        this.iLabelTop.Size = new System.Drawing.Size(26, 13);
        this.iLabelTop.TabIndex = 0;
        this.iLabelTop.Text = "&Top";
        // 
        // labelLeft
        // 
        this.iLabelLeft.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.iLabelLeft.AutoSize = true;
        this.iLabelLeft.Location = new System.Drawing.Point(3, 32);
        this.iLabelLeft.Name = "labelLeft";
        this.iLabelLeft.Size = new System.Drawing.Size(25, 13);
        this.iLabelLeft.TabIndex = 4;
        this.iLabelLeft.Text = "&Left";
        // 
        // labelRight
        // 
        this.iLabelRight.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.iLabelRight.AutoSize = true;
        this.iLabelRight.Location = new System.Drawing.Point(135, 32);
        this.iLabelRight.Name = "labelRight";
        this.iLabelRight.Size = new System.Drawing.Size(32, 13);
        this.iLabelRight.TabIndex = 6;
        this.iLabelRight.Text = "&Right";
        // 
        // labelFooter
        // 
        this.iLabelFooter.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.iLabelFooter.AutoSize = true;
        this.iLabelFooter.Location = new System.Drawing.Point(135, 58);
        this.iLabelFooter.Name = "labelFooter";
        this.iLabelFooter.Size = new System.Drawing.Size(37, 13);
        this.iLabelFooter.TabIndex = 10;
        this.iLabelFooter.Text = "&Footer";
        // 
        // numericUpDownTopMargin
        // 
        this.iNumericUpDownTopMargin.DecimalPlaces = 2;
        this.iNumericUpDownTopMargin.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
        this.iNumericUpDownTopMargin.Location = new System.Drawing.Point(49, 3);
        this.iNumericUpDownTopMargin.Name = "numericUpDownTopMargin";
        this.iNumericUpDownTopMargin.Size = new System.Drawing.Size(60, 20);
        this.iNumericUpDownTopMargin.TabIndex = 1;
        // 
        // numericUpDownLeftMargin
        // 
        this.iNumericUpDownLeftMargin.DecimalPlaces = 2;
        this.iNumericUpDownLeftMargin.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
        this.iNumericUpDownLeftMargin.Location = new System.Drawing.Point(49, 29);
        this.iNumericUpDownLeftMargin.Name = "numericUpDownLeftMargin";
        this.iNumericUpDownLeftMargin.Size = new System.Drawing.Size(60, 20);
        this.iNumericUpDownLeftMargin.TabIndex = 5;
        // 
        // numericUpDownRightMargin
        // 
        this.iNumericUpDownRightMargin.DecimalPlaces = 2;
        this.iNumericUpDownRightMargin.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
        this.iNumericUpDownRightMargin.Location = new System.Drawing.Point(183, 29);
        this.iNumericUpDownRightMargin.Name = "numericUpDownRightMargin";
        this.iNumericUpDownRightMargin.Size = new System.Drawing.Size(60, 20);
        this.iNumericUpDownRightMargin.TabIndex = 7;
        // 
        // numericUpDownFooterMargin
        // 
        this.iNumericUpDownFooterMargin.DecimalPlaces = 2;
        this.iNumericUpDownFooterMargin.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
        this.iNumericUpDownFooterMargin.Location = new System.Drawing.Point(183, 55);
        this.iNumericUpDownFooterMargin.Name = "numericUpDownFooterMargin";
        this.iNumericUpDownFooterMargin.Size = new System.Drawing.Size(60, 20);
        this.iNumericUpDownFooterMargin.TabIndex = 11;
        // 
        // labelHeader
        // 
        this.iLabelHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.iLabelHeader.AutoSize = true;
        this.iLabelHeader.Location = new System.Drawing.Point(135, 6);
        this.iLabelHeader.Name = "labelHeader";
        this.iLabelHeader.Size = new System.Drawing.Size(42, 13);
        this.iLabelHeader.TabIndex = 2;
        this.iLabelHeader.Text = "He&ader";
        // 
        // numericUpDownHeaderMargin
        // 
        this.iNumericUpDownHeaderMargin.DecimalPlaces = 2;
        this.iNumericUpDownHeaderMargin.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
        this.iNumericUpDownHeaderMargin.Location = new System.Drawing.Point(183, 3);
        this.iNumericUpDownHeaderMargin.Name = "numericUpDownHeaderMargin";
        this.iNumericUpDownHeaderMargin.Size = new System.Drawing.Size(60, 20);
        this.iNumericUpDownHeaderMargin.TabIndex = 3;
        // 
        // labelBottom
        // 
        this.iLabelBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.iLabelBottom.AutoSize = true;
        this.iLabelBottom.Location = new System.Drawing.Point(3, 58);
        this.iLabelBottom.Name = "labelBottom";
        this.iLabelBottom.Size = new System.Drawing.Size(40, 13);
        this.iLabelBottom.TabIndex = 8;
        this.iLabelBottom.Text = "&Bottom";
        // 
        // numericUpDownBottomMargin
        // 
        this.iNumericUpDownBottomMargin.DecimalPlaces = 2;
        this.iNumericUpDownBottomMargin.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
        this.iNumericUpDownBottomMargin.Location = new System.Drawing.Point(49, 55);
        this.iNumericUpDownBottomMargin.Name = "numericUpDownBottomMargin";
        this.iNumericUpDownBottomMargin.Size = new System.Drawing.Size(60, 20);
        this.iNumericUpDownBottomMargin.TabIndex = 9;
        // 
        // tableLayoutPanelCenterOnPage
        // 
        this.iTableLayoutPanelCenterOnPage.AutoSize = true;
        this.iTableLayoutPanelCenterOnPage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.iTableLayoutPanelCenterOnPage.ColumnCount = 3;
        this.iTableLayoutPanelCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.iTableLayoutPanelCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.iTableLayoutPanelCenterOnPage.Controls.Add(this.iCheckBoxCenterHorizontal, 0, 0);
        this.iTableLayoutPanelCenterOnPage.Controls.Add(this.iCheckBoxCenterVertical, 2, 0);
        this.iTableLayoutPanelCenterOnPage.Location = new System.Drawing.Point(11, 144);
        this.iTableLayoutPanelCenterOnPage.Name = "tableLayoutPanelCenterOnPage";
        this.iTableLayoutPanelCenterOnPage.RowCount = 1;
        this.iTableLayoutPanelCenterOnPage.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.iTableLayoutPanelCenterOnPage.Size = new System.Drawing.Size(180, 23);
        this.iTableLayoutPanelCenterOnPage.TabIndex = 3;
        // 
        // checkBoxCenterHorizontal
        // 
        this.iCheckBoxCenterHorizontal.AutoSize = true;
        this.iCheckBoxCenterHorizontal.Location = new System.Drawing.Point(3, 3);
        this.iCheckBoxCenterHorizontal.Name = "checkBoxCenterHorizontal";
        this.iCheckBoxCenterHorizontal.Size = new System.Drawing.Size(80, 17);
        this.iCheckBoxCenterHorizontal.TabIndex = 0;
        this.iCheckBoxCenterHorizontal.Text = "Hori&zontally";
        this.iCheckBoxCenterHorizontal.UseVisualStyleBackColor = true;
        this.iCheckBoxCenterHorizontal.CheckedChanged += new System.EventHandler(this.ControlUsedToSetPrint_CheckedChanged);
        // 
        // checkBoxCenterVertical
        // 
        this.iCheckBoxCenterVertical.AutoSize = true;
        this.iCheckBoxCenterVertical.Location = new System.Drawing.Point(109, 3);
        this.iCheckBoxCenterVertical.Name = "checkBoxCenterVertical";
        this.iCheckBoxCenterVertical.Size = new System.Drawing.Size(68, 17);
        this.iCheckBoxCenterVertical.TabIndex = 1;
        this.iCheckBoxCenterVertical.Text = "&Vertically";
        this.iCheckBoxCenterVertical.UseVisualStyleBackColor = true;
        this.iCheckBoxCenterVertical.CheckedChanged += new System.EventHandler(this.ControlUsedToSetPrint_CheckedChanged);
        // 
        // PanelPageSetupMargins
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.iTableLayoutPanelMain);
        this.Name = "PanelPageSetupMargins";
        this.Size = new System.Drawing.Size(480, 480);
        this.iTableLayoutPanelMain.ResumeLayout(false);
        this.iTableLayoutPanelMain.PerformLayout();
        this.iTableLayoutPanelPrint.ResumeLayout(false);
        this.iTableLayoutPanelPrint.PerformLayout();
        this.iTableLayoutPanelMargins.ResumeLayout(false);
        this.iTableLayoutPanelMargins.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownTopMargin)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownLeftMargin)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownRightMargin)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownFooterMargin)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownHeaderMargin)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.iNumericUpDownBottomMargin)).EndInit();
        this.iTableLayoutPanelCenterOnPage.ResumeLayout(false);
        this.iTableLayoutPanelCenterOnPage.PerformLayout();
        this.ResumeLayout(false);

    }
    #endregion
	#region Method Dispose

	protected override void Dispose( bool disposing )
	{
		if( disposing && iComponents != null )
			iComponents.Dispose();

		base.Dispose( disposing );
	}
	#endregion

	#endregion
}
