internal partial class SortKeyPanel : CommandHostControl
{
    /// <summary>
    /// Chains to the host constructor with a null host.
    /// </summary>
    public SortKeyPanel() : this((PanelHost)null)
    {
    }

    internal SortKeyPanel(PanelHost host) : base(host)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Must be called before any method that reads the sort key, since GetSortKey indexes the
    /// descriptor's keys by the stored keyIndex. The label shows the key one-based with a mnemonic:
    /// key 0 gives "Key &amp;1:".
    /// </summary>
    internal void Bind(SortDescriptor sortOptions, int key)
    {
        sortDescriptor = sortOptions;
        keyIndex = key;
        labelKey.Text = "Key &" + (keyIndex + 1) + ":";
        RunWithBusyGuard();
    }

    internal override void UpdateEnabledState()
    {
        // The panel is enabled only while the validator reports an active worksheet.
        Enabled = GetActiveValidator().HasActiveWorksheet();
    }

    internal override void RefreshContent()
    {
        // The list is filled first so its item count is known when the stored key index is checked
        // against it.
        FillKeyList();
        SpreadsheetGear.SortKey key = GetSortKey();
        // A stored index at or past the list length, for example after the list was capped at 2000
        // items, falls back to the first entry.
        if (listBoxKey.Items.Count <= key.Key)
        {
            key.Key = 0;
        }
        listBoxKey.SelectedIndex = key.Key;
        // There is no default case, so an order or data option matching neither button leaves the
        // radio buttons as they were.
        switch (key.Order)
        {
            case SpreadsheetGear.SortOrder.Ascending: radioButtonOrderAscending.Checked = true; break;
            case SpreadsheetGear.SortOrder.Descending: radioButtonOrderDescending.Checked = true; break;
        }
        switch (key.DataOption)
        {
            case SpreadsheetGear.SortDataOption.Normal: radioButtonDataOptionNormal.Checked = true; break;
            case SpreadsheetGear.SortDataOption.TextAsNumbers: radioButtonDataOptionTextAsNumbers.Checked = true; break;
        }
    }

    internal override void ApplyValue(object dialogResultTagObject)
    {
        SpreadsheetGear.SortKey key = GetSortKey();
        // The list position is stored as the key index; the list starts at the range's first
        // column or row, so the position is an offset into the range.
        GetSortKey().Key = listBoxKey.SelectedIndex;
        if (radioButtonOrderAscending.Checked)
        {
            key.Order = SpreadsheetGear.SortOrder.Ascending;
        }
        else if (radioButtonOrderDescending.Checked)
        {
            key.Order = SpreadsheetGear.SortOrder.Descending;
        }
        if (radioButtonDataOptionNormal.Checked)
        {
            key.DataOption = SpreadsheetGear.SortDataOption.Normal;
        }
        else if (radioButtonDataOptionTextAsNumbers.Checked)
        {
            key.DataOption = SpreadsheetGear.SortDataOption.TextAsNumbers;
        }
        // The updated descriptor is handed to the host's sort context after all fields of the key
        // are set.
        GetSortContext().SetSortDescriptor(sortDescriptor);
    }

    /// <summary>
    /// Both radio groups and the key list route their changes to RunOperation with the sending
    /// control.
    /// </summary>
    void OnOptionCheckedChanged(object sender, System.EventArgs e)
    {
        RunOperation(sender);
    }

    void OnKeySelectedIndexChanged(object sender, System.EventArgs e)
    {
        RunOperation(sender);
    }

    internal override string GetStatusText()
    {
        return null;
    }

    SpreadsheetGear.SortKey GetSortKey()
    {
        return sortDescriptor.GetSortKeys()[keyIndex];
    }

    SortContext GetSortContext()
    {
        return GetHost().GetSortContext();
    }

    void FillKeyList()
    {
        // Without an active worksheet dataCells stays null and no cell text is added to the items.
        SpreadsheetGear.IRange dataCells = GetActiveValidator().HasActiveWorksheet() ? GetActiveValidator().GetActiveWorksheet().Cells : null;
        BorderSet sortRange = sortDescriptor.GetRange();
        int s0 = sortRange.GetFirstRow();
        int s1 = sortRange.GetFirstColumn();
        int e0 = sortRange.GetLastRow();
        int e1 = sortRange.GetLastColumn();
        listBoxKey.Items.Clear();
        // Sorting by rows lists columns as keys; otherwise rows are listed.
        if (sortDescriptor.GetOrientation() == SpreadsheetGear.SortOrientation.Rows)
        {
            // Header text comes from the row just above the range, so it is shown only when the
            // range does not start at row 0.
            bool showItemValues = (dataCells != null) && (s0 > 0);
            // Example: s1 = 0 and e1 = 4999 give 5000 columns, so e1 becomes 1999 and 2000 items
            // are listed.
            if (e1 - s1 + 1 > MaxSortKeyKeyItemsToList)
            {
                e1 = s1 + MaxSortKeyKeyItemsToList - 1;
            }
            for (int col = s1; col <= e1; col++)
            {
                string item = "Column " + ColumnNames.GetColumnName(GetHost().GetReferenceStyle(), col);
                if (showItemValues)
                {
                    string v = dataCells[s0 - 1, col].Text;
                    if ((v != null) && (v.Length > 0))
                    {
                        item += "   (" + v + ")";
                    }
                }
                listBoxKey.Items.Add(item);
            }
        }
        else
        {
            // Header text comes from the column just left of the range, so it is shown only when
            // the range does not start at column 0.
            bool showItemValues = (dataCells != null) && (s1 > 0);
            if (e0 - s0 + 1 > MaxSortKeyKeyItemsToList)
            {
                e0 = s0 + MaxSortKeyKeyItemsToList - 1;
            }
            for (int row = s0; row <= e0; row++)
            {
                // Row indexes are zero-based, so they are shown plus one.
                string item = "Row " + (row + 1);
                if (showItemValues)
                {
                    string v = dataCells[row, s1 - 1].Text;
                    if ((v != null) && (v.Length > 0))
                    {
                        item += "   (" + v + ")";
                    }
                }
                listBoxKey.Items.Add(item);
            }
        }
    }

    private const int MaxSortKeyKeyItemsToList = 2000;

    private SortDescriptor sortDescriptor;
    private int keyIndex;
}
