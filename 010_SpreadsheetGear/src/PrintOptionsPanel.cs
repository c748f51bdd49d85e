/*
 * Provides a page setup panel for a printable item, with a Black and white check box and Print and
 * Print Preview buttons. SetPrintable stores the item and then calls RunWithBusyGuard on the base.
 * The check box handler passes itself to RunOperation, and ApplyValue writes BlackAndWhite when
 * the sender is that check box. With no item set, the panel disables itself, shows the box
 * unchecked and writes nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SpreadsheetGear;

/// <summary>
/// Designer panel for chart page setup.
/// </summary>
internal class PrintOptionsPanel : CommandHostControl
{
	public PrintOptionsPanel()
		: this(null)
	{
	}

	internal PrintOptionsPanel(PanelHost panelHost)
		: base(panelHost)
	{
		this.InitializeComponent();
	}

	#region Internal Methods

	internal override void UpdateEnabledState()
	{
		base.UpdateEnabledState();
		// The &= keeps any disabling done by the base and also disables the panel when no
		// printable is set.
		this.Enabled &= this.HasChart;
	}

	/// <summary>
	/// Sets the IPrintable reference.
	/// </summary>
	internal void SetPrintable(IPrintable range)
	{
		_range = range;
		base.RunWithBusyGuard();
	}

	internal override void RefreshContent()
	{
		// Without a printable, the box shows unchecked instead of reading a page setup.
		bool blackAndWhite = (this.HasChart) ? this.PageSetup.BlackAndWhite : false;
		this.checkBoxBlackWhite.Checked = blackAndWhite;
	}

	internal override void ApplyValue(object sender)
	{
		// Only a change from the check box is written; other senders are ignored.
		if (this.HasChart 
			&& sender == this.checkBoxBlackWhite)
		{
			this.PageSetup.BlackAndWhite = this.checkBoxBlackWhite.Checked;
		}
	}

	#endregion

	#region Properties

	internal override string GetStatusText()
	{
		return "Select or enter page setup options";
	}

	private bool HasChart
	{
		get 
		{ 
			// True once SetPrintable has stored a non-null item.
			return _range != null;
		}
	}

	/// <summary>
	/// Gets the page setup of the printable item.
	/// </summary>
	private IPageSetup PageSetup
	{
		get
		{
			return SpreadsheetUiHelpers.GetPageSetup(_range);
		}
	}

	#endregion

	#region Private Methods
	private void buttonPrint_Click(object sender, EventArgs e)
	{
		// Print and preview differ only in the two flags passed to PrintItem.
		this.PrintItem(_range, false, true);
	}

	private void buttonPrintPreview_Click(object sender, EventArgs e)
	{
		this.PrintItem(_range, true, false);
	}

	private void checkBoxBlackWhite_CheckedChanged(object sender, EventArgs e)
	{
		base.RunOperation(sender);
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
		this.lineLabelPrintOptions = new LineLabel();
		this.tableLayoutPanelPrintOptions = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanelPrint = new System.Windows.Forms.TableLayoutPanel();
		this.buttonPrint = new System.Windows.Forms.Button();
		this.buttonPrintPreview = new System.Windows.Forms.Button();
		this.checkBoxBlackWhite = new System.Windows.Forms.CheckBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelPrintOptions.SuspendLayout();
		this.tableLayoutPanelPrint.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 3;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMain.Controls.Add(this.lineLabelPrintOptions, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrint, 2, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelPrintOptions, 0, 1);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(372, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8, 5, 8, 8);
		this.tableLayoutPanelMain.RowCount = 2;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// lineLabelPrintOptions
		// 
		this.lineLabelPrintOptions.Dock = System.Windows.Forms.DockStyle.Top;
		this.lineLabelPrintOptions.Location = new System.Drawing.Point(11, 8);
		this.lineLabelPrintOptions.Name = "lineLabelPrintOptions";
		this.lineLabelPrintOptions.Size = new System.Drawing.Size(362, 15);
		this.lineLabelPrintOptions.TabIndex = 2;
		this.lineLabelPrintOptions.TabStop = false;
		this.lineLabelPrintOptions.Text = "Print options";
		// 
		// tableLayoutPanelPrintOptions
		// 
		this.tableLayoutPanelPrintOptions.AutoSize = true;
		this.tableLayoutPanelPrintOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrintOptions.ColumnCount = 1;
		this.tableLayoutPanelPrintOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelPrintOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelPrintOptions.Controls.Add(this.checkBoxBlackWhite, 0, 0);
		this.tableLayoutPanelPrintOptions.Location = new System.Drawing.Point(11, 29);
		this.tableLayoutPanelPrintOptions.Name = "tableLayoutPanelPrintOptions";
		this.tableLayoutPanelPrintOptions.RowCount = 1;
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrintOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelPrintOptions.Size = new System.Drawing.Size(108, 23);
		this.tableLayoutPanelPrintOptions.TabIndex = 3;
		// 
		// tableLayoutPanelPrint
		// 
		this.tableLayoutPanelPrint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.tableLayoutPanelPrint.AutoSize = true;
		this.tableLayoutPanelPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelPrint.ColumnCount = 1;
		this.tableLayoutPanelPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrint, 0, 0);
		this.tableLayoutPanelPrint.Controls.Add(this.buttonPrintPreview, 0, 2);
		this.tableLayoutPanelPrint.Location = new System.Drawing.Point(384, 8);
		this.tableLayoutPanelPrint.Name = "tableLayoutPanelPrint";
		this.tableLayoutPanelPrint.RowCount = 3;
		this.tableLayoutPanelMain.SetRowSpan(this.tableLayoutPanelPrint, 2);
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
		this.tableLayoutPanelPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelPrint.Size = new System.Drawing.Size(85, 63);
		this.tableLayoutPanelPrint.TabIndex = 7;
		// 
		// buttonPrint
		// 
		this.buttonPrint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.buttonPrint.AutoSize = true;
		this.buttonPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonPrint.Location = new System.Drawing.Point(3, 3);
		this.buttonPrint.Name = "buttonPrint";
		this.buttonPrint.Size = new System.Drawing.Size(79, 23);
		this.buttonPrint.TabIndex = 0;
		this.buttonPrint.Text = "&Print...";
		this.buttonPrint.UseVisualStyleBackColor = true;
		this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
		// 
		// buttonPrintPreview
		// 
		this.buttonPrintPreview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.buttonPrintPreview.AutoSize = true;
		this.buttonPrintPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.buttonPrintPreview.Location = new System.Drawing.Point(3, 37);
		this.buttonPrintPreview.Name = "buttonPrintPreview";
		this.buttonPrintPreview.Size = new System.Drawing.Size(79, 23);
		this.buttonPrintPreview.TabIndex = 1;
		this.buttonPrintPreview.Text = "Print Previe&w";
		this.buttonPrintPreview.UseVisualStyleBackColor = true;
		this.buttonPrintPreview.Click += new System.EventHandler(this.buttonPrintPreview_Click);
		// 
		// checkBoxBlackWhite
		// 
		this.checkBoxBlackWhite.AutoSize = true;
		this.checkBoxBlackWhite.Location = new System.Drawing.Point(3, 3);
		this.checkBoxBlackWhite.Name = "checkBoxBlackWhite";
		this.checkBoxBlackWhite.Size = new System.Drawing.Size(102, 17);
		this.checkBoxBlackWhite.TabIndex = 1;
		this.checkBoxBlackWhite.Text = "&Black and white";
		this.checkBoxBlackWhite.UseVisualStyleBackColor = true;
		this.checkBoxBlackWhite.CheckedChanged += new System.EventHandler(this.checkBoxBlackWhite_CheckedChanged);
		// 
		// PanelPageSetupChart
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelPageSetupChart";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelPrintOptions.ResumeLayout(false);
		this.tableLayoutPanelPrintOptions.PerformLayout();
		this.tableLayoutPanelPrint.ResumeLayout(false);
		this.tableLayoutPanelPrint.PerformLayout();
		this.ResumeLayout(false);

	}

	private IPrintable _range;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	private LineLabel lineLabelPrintOptions;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelPrintOptions;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelPrint;
	private System.Windows.Forms.Button buttonPrint;
	private System.Windows.Forms.Button buttonPrintPreview;
	private System.Windows.Forms.CheckBox checkBoxBlackWhite;
	#endregion
}
