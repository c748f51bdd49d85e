/*
 * A WinForms panel edits one key of a sort definition: which column or row it sorts by, ascending
 * or descending order, and whether text sorts as numbers. BindKey picks the key by index and then
 * calls Commit. ApplyChangesCore fills the list with one entry per column or row of the
 * definition's bounds and copies the key's settings into the controls. ApplyValue writes the
 * control state back into the key and pushes the whole definition onto the host's sort cache. The
 * panel is enabled only while the validator reports a range.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class SortKeyPanel : OptionsPanelBase
{
	/// <summary>
	/// The definition whose keys array holds the key being edited; both apply methods read it
	/// through GetCurrentSortKey.
	/// </summary>
	SortDefinition				m_sortDefinition;
	/// <summary>
	/// Zero-based position of the edited key in m_sortDefinition.GetKeys().
	/// </summary>
	int							m_index;
	/// <summary>
	/// Upper bound on the number of list entries UpdateList creates, whatever the size of the
	/// bounds.
	/// </summary>
	const int					maxKeys = 2000;

	public SortKeyPanel() : this(null) {}
	internal SortKeyPanel(PanelContext context) : base(context) {InitializeComponent();}

	internal void BindKey(SortDefinition sortDefinition, int index)
	{  
		// Both fields are assigned first because ApplyChangesCore and ApplyValue read them through
		// GetCurrentSortKey.
		m_sortDefinition = sortDefinition;
		m_index = index;
		// Shows the index one-based, with an access-key mnemonic: index 0 gives "Key &1:".
		labelKey.Text = "Key &" + (m_index + 1) + ":";
		Commit();
	}

	override internal void RefreshEnabled()
	{
		Enabled = GetValidator().HasRange;
	}

	override internal void ApplyChangesCore()
	{ 
        // The list is rebuilt first so the key's index can be checked against the new item count.
        UpdateList();
		SpreadsheetGear.SortKey current = GetCurrentSortKey();
		// A key past the end of the list, for example key 5 with 3 entries or a key cut off by the
		// 2000 cap, is reset to 0 in the sort key itself.
		if (listBoxKey.Items.Count <= current.Key)
			current.Key = 0;
		listBoxKey.SelectedIndex = current.Key;
		SpreadsheetGear.SortOrder sortOrder = current.Order;
		// There is no default case, so other order values leave the radio buttons as they were.
		switch (sortOrder)
		{
			case SpreadsheetGear.SortOrder.Ascending:
				radioButtonOrderAscending.Checked = true;
				break;
			case SpreadsheetGear.SortOrder.Descending:
				radioButtonOrderDescending.Checked = true;
				break;
		}

		SpreadsheetGear.SortDataOption dataOption = current.DataOption;
		switch (dataOption)
		{
			case SpreadsheetGear.SortDataOption.Normal:
				radioButtonDataOptionNormal.Checked = true;
				break;
			case SpreadsheetGear.SortDataOption.TextAsNumbers:
				radioButtonDataOptionTextAsNumbers.Checked = true;
				break;
		}
	}

	override internal void ApplyValue(object source)
	{
		SpreadsheetGear.SortKey current = GetCurrentSortKey();
		// The selected list position is stored as the key, so list entry i maps to the i-th column
		// or row of the bounds.
		GetCurrentSortKey().Key = listBoxKey.SelectedIndex;

		// If neither button is checked, Order keeps its previous value; DataOption below follows
		// the same rule.
		if (radioButtonOrderAscending.Checked)
			current.Order = SpreadsheetGear.SortOrder.Ascending;
		else if (radioButtonOrderDescending.Checked)
			current.Order = SpreadsheetGear.SortOrder.Descending;

		if (radioButtonDataOptionNormal.Checked)
			current.DataOption = SpreadsheetGear.SortDataOption.Normal;
		else if (radioButtonDataOptionTextAsNumbers.Checked)
			current.DataOption = SpreadsheetGear.SortDataOption.TextAsNumbers;

		GetSortCache().Push(m_sortDefinition);
	}

	private void _EventCheckedChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	private void _EventSelectedIndexChanged(object sender, EventArgs e)
	{
		HandleChange(sender);
	}

	override internal string GetTitle()
	{
		return null;
	}

	SpreadsheetGear.SortKey GetCurrentSortKey()
	{
		return m_sortDefinition.GetKeys()[m_index];
	}

	SortDefinitionCache GetSortCache()
	{
		return GetHost().GetSortDefinitionCache();
	}

    private void UpdateList()
    {
		// Header text is read only when the validator has a range; otherwise sortRange stays null
		// and labels carry no header.
		SpreadsheetGear.IRange sortRange = GetValidator().HasRange ? GetValidator().GetSelectedArea().Cells : null;

		Range2 address = m_sortDefinition.GetBounds();
		int row = address.GetBeginRow();
		int col = address.GetBeginCol();
		int lastRow = address.GetEndRow();
		int lastCol = address.GetEndCol();

		listBoxKey.Items.Clear();
		if (m_sortDefinition.GetOrientation() == SpreadsheetGear.SortOrientation.Rows)        // sort the rows
		{
			// In row orientation each column in the bounds becomes a list entry; row > 0
			// guarantees that row - 1 is a valid index for the header cell.
			bool sReferToField = ((sortRange != null)) && (row > 0);
			// Example: 5000 columns starting at col 10 gives lastCol 2009, which makes exactly
			// 2000 entries.
			if ((lastCol - col + 1) > maxKeys)       // limit to 2000 entries
				lastCol = col + maxKeys - 1;
			for (int i = col; i <= lastCol; i++)
			{                    
				string sColLabel = "Column " + ColorIndexes.ColChars(GetHost().GetNameFormat(), i);
				if (sReferToField)
				{
					string sCellText = sortRange[row - 1, i].Text;
					if ((sCellText != null) && (sCellText.Length > 0))
						sColLabel = sColLabel + "   (" + sCellText + ")";
				}

				listBoxKey.Items.Add(sColLabel);
			}

		}
		else                                            // sort the columns
		{
			// In column orientation each row becomes a list entry, and col > 0 keeps col - 1
			// non-negative for the header cell.
			bool sReferToField = (sortRange != null) && (col > 0);
			if ((lastRow - row + 1) > maxKeys)       // limit to 2000 entries
				lastRow = row + maxKeys - 1;
			for (int i = row; i <= lastRow; i++)
			{                    
				// Row numbers are shown one-based, so i = 0 is labelled "Row 1".
				string sRowLabel = "Row " + (i + 1);
				if (sReferToField)
				{ 
					string sCellText = sortRange[i, col - 1].Text;
					if ((sCellText != null) && (sCellText.Length > 0))
						sRowLabel = sRowLabel + "   (" + sCellText + ")";
				}

				listBoxKey.Items.Add(sRowLabel);
			}
		}
    }
	
	#region Windows Form Designer generated code

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if (disposing)
			if (components != null)
				components.Dispose();

		base.Dispose( disposing );
	}

	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOrder;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanelDataOption;
	private System.Windows.Forms.RadioButton radioButtonOrderAscending;
	private System.Windows.Forms.RadioButton radioButtonOrderDescending;
	private System.Windows.Forms.RadioButton radioButtonDataOptionNormal;
	private System.Windows.Forms.RadioButton radioButtonDataOptionTextAsNumbers;
	private System.Windows.Forms.ListBox listBoxKey;
	private System.Windows.Forms.Label labelKey;
	private LineLabel lineLabelOrder;
	private LineLabel lineLabelDataOption;

	/// <summary>
	/// Main grid rows: key label 0, list 1, 10-pixel spacer 2, order heading 3, order buttons 4,
	/// spacer 5, data-option heading 6, data-option buttons 7. Every radio button is wired to
	/// _EventCheckedChanged and the list to _EventSelectedIndexChanged.
	/// </summary>
	private void InitializeComponent()
	{
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelDataOption = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonDataOptionNormal = new System.Windows.Forms.RadioButton();
        this.radioButtonDataOptionTextAsNumbers = new System.Windows.Forms.RadioButton();
        this.tableLayoutPanelOrder = new System.Windows.Forms.TableLayoutPanel();
        this.radioButtonOrderAscending = new System.Windows.Forms.RadioButton();
        this.radioButtonOrderDescending = new System.Windows.Forms.RadioButton();
        this.lineLabelOrder = new LineLabel();
        this.lineLabelDataOption = new LineLabel();
        this.listBoxKey = new System.Windows.Forms.ListBox();
        this.labelKey = new System.Windows.Forms.Label();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelDataOption.SuspendLayout();
        this.tableLayoutPanelOrder.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanelMain
        // 
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelDataOption, 0, 7);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOrder, 0, 4);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelOrder, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.lineLabelDataOption, 0, 6);
        this.tableLayoutPanelMain.Controls.Add(this.listBoxKey, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.labelKey, 0, 0);
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
        this.tableLayoutPanelMain.RowCount = 8;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // tableLayoutPanelDataOption
        // 
        this.tableLayoutPanelDataOption.AutoSize = true;
        this.tableLayoutPanelDataOption.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelDataOption.ColumnCount = 1;
        this.tableLayoutPanelDataOption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelDataOption.Controls.Add(this.radioButtonDataOptionNormal, 0, 0);
        this.tableLayoutPanelDataOption.Controls.Add(this.radioButtonDataOptionTextAsNumbers, 0, 1);
        this.tableLayoutPanelDataOption.Location = new System.Drawing.Point(11, 226);
        this.tableLayoutPanelDataOption.Name = "tableLayoutPanelDataOption";
        this.tableLayoutPanelDataOption.RowCount = 2;
        this.tableLayoutPanelDataOption.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelDataOption.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelDataOption.Size = new System.Drawing.Size(127, 46);
        this.tableLayoutPanelDataOption.TabIndex = 5;
        // 
        // radioButtonDataOptionNormal
        // 
        this.radioButtonDataOptionNormal.AutoSize = true;
        this.radioButtonDataOptionNormal.Location = new System.Drawing.Point(3, 3);
        this.radioButtonDataOptionNormal.Name = "radioButtonDataOptionNormal";
        this.radioButtonDataOptionNormal.Size = new System.Drawing.Size(58, 17);
        this.radioButtonDataOptionNormal.TabIndex = 0;
        this.radioButtonDataOptionNormal.TabStop = true;
        this.radioButtonDataOptionNormal.Text = "&Normal";
        this.radioButtonDataOptionNormal.UseVisualStyleBackColor = true;
        this.radioButtonDataOptionNormal.CheckedChanged += new System.EventHandler(this._EventCheckedChanged);
        // 
        // radioButtonDataOptionTextAsNumbers
        // 
        this.radioButtonDataOptionTextAsNumbers.AutoSize = true;
        this.radioButtonDataOptionTextAsNumbers.Location = new System.Drawing.Point(3, 26);
        this.radioButtonDataOptionTextAsNumbers.Name = "radioButtonDataOptionTextAsNumbers";
        this.radioButtonDataOptionTextAsNumbers.Size = new System.Drawing.Size(121, 17);
        this.radioButtonDataOptionTextAsNumbers.TabIndex = 1;
        this.radioButtonDataOptionTextAsNumbers.TabStop = true;
        this.radioButtonDataOptionTextAsNumbers.Text = "Sort &text as numbers";
        this.radioButtonDataOptionTextAsNumbers.UseVisualStyleBackColor = true;
        this.radioButtonDataOptionTextAsNumbers.CheckedChanged += new System.EventHandler(this._EventCheckedChanged);
        // 
        // tableLayoutPanelOrder
        // 
        this.tableLayoutPanelOrder.AutoSize = true;
        this.tableLayoutPanelOrder.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOrder.ColumnCount = 1;
        this.tableLayoutPanelOrder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelOrder.Controls.Add(this.radioButtonOrderAscending, 0, 0);
        this.tableLayoutPanelOrder.Controls.Add(this.radioButtonOrderDescending, 0, 1);
        this.tableLayoutPanelOrder.Location = new System.Drawing.Point(11, 143);
        this.tableLayoutPanelOrder.Name = "tableLayoutPanelOrder";
        this.tableLayoutPanelOrder.RowCount = 2;
        this.tableLayoutPanelOrder.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOrder.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelOrder.Size = new System.Drawing.Size(88, 46);
        this.tableLayoutPanelOrder.TabIndex = 3;
        // 
        // radioButtonOrderAscending
        // 
        this.radioButtonOrderAscending.AutoSize = true;
        this.radioButtonOrderAscending.Location = new System.Drawing.Point(3, 3);
        this.radioButtonOrderAscending.Name = "radioButtonOrderAscending";
        this.radioButtonOrderAscending.Size = new System.Drawing.Size(75, 17);
        this.radioButtonOrderAscending.TabIndex = 0;
        this.radioButtonOrderAscending.TabStop = true;
        this.radioButtonOrderAscending.Text = "&Ascending";
        this.radioButtonOrderAscending.UseVisualStyleBackColor = true;
        this.radioButtonOrderAscending.CheckedChanged += new System.EventHandler(this._EventCheckedChanged);
        // 
        // radioButtonOrderDescending
        // 
        this.radioButtonOrderDescending.AutoSize = true;
        this.radioButtonOrderDescending.Location = new System.Drawing.Point(3, 26);
        this.radioButtonOrderDescending.Name = "radioButtonOrderDescending";
        this.radioButtonOrderDescending.Size = new System.Drawing.Size(82, 17);
        this.radioButtonOrderDescending.TabIndex = 1;
        this.radioButtonOrderDescending.TabStop = true;
        this.radioButtonOrderDescending.Text = "&Descending";
        this.radioButtonOrderDescending.UseVisualStyleBackColor = true;
        this.radioButtonOrderDescending.CheckedChanged += new System.EventHandler(this._EventCheckedChanged);
        // 
        // lineLabelOrder
        // 
        this.lineLabelOrder.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelOrder.Location = new System.Drawing.Point(11, 122);
        this.lineLabelOrder.Name = "lineLabelOrder";
        this.lineLabelOrder.Size = new System.Drawing.Size(458, 15);
        this.lineLabelOrder.TabIndex = 2;
        this.lineLabelOrder.TabStop = false;
        this.lineLabelOrder.Text = "Order";
        // 
        // lineLabelDataOption
        // 
        this.lineLabelDataOption.Dock = System.Windows.Forms.DockStyle.Top;
        this.lineLabelDataOption.Location = new System.Drawing.Point(11, 205);
        this.lineLabelDataOption.Name = "lineLabelDataOption";
        this.lineLabelDataOption.Size = new System.Drawing.Size(458, 15);
        this.lineLabelDataOption.TabIndex = 4;
        this.lineLabelDataOption.TabStop = false;
        this.lineLabelDataOption.Text = "Data options";
        // 
        // listBoxKey
        // 
        this.listBoxKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.listBoxKey.FormattingEnabled = true;
        this.listBoxKey.Location = new System.Drawing.Point(11, 24);
        this.listBoxKey.Name = "listBoxKey";
        this.listBoxKey.ScrollAlwaysVisible = true;
        this.listBoxKey.Size = new System.Drawing.Size(458, 82);
        this.listBoxKey.TabIndex = 1;
        this.listBoxKey.SelectedIndexChanged += new System.EventHandler(this._EventSelectedIndexChanged);
        // 
        // labelKey
        // 
        this.labelKey.AutoSize = true;
        this.labelKey.Location = new System.Drawing.Point(11, 8);
        this.labelKey.Name = "labelKey";
        this.labelKey.Size = new System.Drawing.Size(28, 13);
        this.labelKey.TabIndex = 0;
        this.labelKey.Text = "Key:";
        // 
        // PanelSortKey
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelSortKey";
        this.Size = new System.Drawing.Size(480, 480);
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.tableLayoutPanelDataOption.ResumeLayout(false);
        this.tableLayoutPanelDataOption.PerformLayout();
        this.tableLayoutPanelOrder.ResumeLayout(false);
        this.tableLayoutPanelOrder.PerformLayout();
        this.ResumeLayout(false);

    }
	#endregion
}
