/*
 * Edits the hyperlink on the selected cell range. ApplyChangesCore copies the range's first
 * hyperlink into the text boxes and selects its kind in the link-type combo box, and the combo box
 * decides which group of fields is shown and enabled. IsValid checks the required field for the
 * chosen kind. ApplyValue builds an address and sub-address from the fields and runs an edit
 * command, or a remove command when "None" is chosen on a range that has links. The combo index
 * order in InitializeComponent must match the mappings in GetSelectedKind and SelectKind.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using SpreadsheetGear.Commands;
partial class HyperlinkPanel
{
    /// <summary>
    /// Chains to the context constructor with a null context.
    /// </summary>
    public HyperlinkPanel() : this(null) { }
    /// <summary>
    /// InitializeComponent must run before the bindings are built, because CreatePairBinding and
    /// AddControl receive the designer-created controls and would otherwise get null fields.
    /// </summary>
    internal HyperlinkPanel(PanelContext A_0) : base(A_0)
    {
        // Required for Windows Form Designer support.
        this.InitializeComponent();
        // Construct and initialize our hyperlink state.
        hyperlinkState = new HyperlinkOperations.HyperlinkState();
        // Construct our wrapper object(s).
        webAddressBinding = this.CreatePairBinding(textBoxWebAddress, labelWebAddress, true);
        // Each binding starts from a main text box and its label, then adds that kind's extra box.
        // The shared text-to-display and screen-tip boxes are added to all four bindings.
        webAddressBinding.AddControl(textBoxWebAddressBookmark);
        webAddressBinding.AddControl(textBoxTextToDisplay);
        webAddressBinding.AddControl(this.textBoxScreenTip);
        emailAddressBinding = this.CreatePairBinding(this.textBoxEmailAddress, this.labelEmailAddress, true);
        emailAddressBinding.AddControl(this.textBoxEmailSubject);
        emailAddressBinding.AddControl(textBoxTextToDisplay);
        emailAddressBinding.AddControl(this.textBoxScreenTip);
        existingFileBinding = this.CreatePairBinding(textBoxFilename, labelFilename, true);
        existingFileBinding.AddControl(textBoxFilenameBookmark);
        existingFileBinding.AddControl(textBoxTextToDisplay);
        existingFileBinding.AddControl(this.textBoxScreenTip);
        cellReferenceBinding = this.CreatePairBinding(textBoxCellReference, labelCellReference, true);
        cellReferenceBinding.AddControl(textBoxTextToDisplay);
        cellReferenceBinding.AddControl(this.textBoxScreenTip);
    }
    /// <summary>
    /// The whole panel is disabled when the current selection cannot modify the sheet.
    /// </summary>
    internal override void RefreshEnabled()
    {
        this.Enabled = this.GetSelection().CanModifySheet;
    }
    internal override void ApplyChangesCore()
    {
        // Fields are reloaded only when UpdateFromContext returns true. Otherwise the text boxes
        // are left untouched, including anything the user typed.
        if (hyperlinkState.UpdateFromContext(this.GetHost()))
        {
            // Every value starts as null, so a disabled state or a None kind clears all the boxes
            // below.
            HyperlinkKind kind = HyperlinkKind.None;
            string webAddress = null;
            string webBookmark = null;
            string emailAddress = null;
            string emailSubject = null;
            string fileName = null;
            string fileBookmark = null;
            string cellReference = null;
            string textToDisplay = null;
            string screenTip = null;
            if (hyperlinkState.IsEnabled())
            {
                kind = hyperlinkState.Kind();
                if (kind != HyperlinkKind.None)
                {
                    // Only the first hyperlink of the range is read. In a range holding several
                    // links, the fields show the first one's values.
                    SpreadsheetGear.IHyperlink hyperlink = this.GetFirstHyperlink();
                    switch (kind)
                    {
                        case HyperlinkKind.EmailAddress:
                            emailAddress = this.GetLinkData().GetEmailAddress(hyperlink);
                            emailSubject = this.GetLinkData().GetEmailSubject(hyperlink);
                            break;
                        case HyperlinkKind.ExistingFile:
                            fileName = this.GetLinkData().GetFileName(hyperlink);
                            fileBookmark = this.GetLinkData().GetFileBookmark(hyperlink);
                            break;
                        case HyperlinkKind.PlaceInWorkbook:
                            cellReference = this.GetLinkData().GetCellReference(hyperlink);
                            break;
                        // The default branch handles WebAddress and any kind not listed above.
                        default:
                            webAddress = this.GetLinkData().GetWebAddress(hyperlink);
                            webBookmark = this.GetLinkData().GetWebBookmark(hyperlink);
                            break;
                    }
                    textToDisplay = hyperlink.TextToDisplay;
                    screenTip = hyperlink.ScreenTip;
                }
            }
            if (hyperlinkState.IsEnabled())
                this.SelectKind(kind);
            else
            {
                // Index -1 blanks the combo box, and GetSelectedKind maps -1 to None. If the index
                // was already -1, setting it again does not raise SelectedIndexChanged, so
                // visibility has to be updated directly.
                int previousIndex = this.comboBoxLinkTo.SelectedIndex;
                this.comboBoxLinkTo.SelectedIndex = -1;
                if (previousIndex == -1)
                    this.UpdateVisibility();
            }
            // TextBox treats a null Text as empty, so the kinds not loaded above end up with blank
            // boxes.
            textBoxWebAddress.Text = webAddress;
            textBoxWebAddressBookmark.Text = webBookmark;
            this.textBoxEmailAddress.Text = emailAddress;
            this.textBoxEmailSubject.Text = emailSubject;
            textBoxFilename.Text = fileName;
            textBoxFilenameBookmark.Text = fileBookmark;
            textBoxCellReference.Text = cellReference;
            textBoxTextToDisplay.Text = textToDisplay;
            this.textBoxScreenTip.Text = screenTip;
            // The bindings are revalidated after all boxes are filled, so they see the final text,
            // not a half-updated set.
            this.RefreshBindings();
        }
    }
    /// <summary>
    /// Nothing is applied when the validator has no range.
    /// </summary>
    internal override void ApplyValue(object A_0)
    {
        if (this.HasRange())
        {
            HyperlinkKind kind = this.GetSelectedKind();
            string address = null;
            string subAddress = null;
            string screenTip = this.textBoxScreenTip.Text;
            string textToDisplay = textBoxTextToDisplay.Text;
            // An e-mail link carries its subject inside the address and has no sub-address. A
            // place-in-workbook link has only a sub-address. None leaves both values null.
            switch (kind)
            {
                case HyperlinkKind.WebAddress:
                    address = this.GetLinkData().MakeWebAddress(textBoxWebAddress.Text);
                    subAddress = this.GetLinkData().MakeWebSubAddress(textBoxWebAddressBookmark.Text);
                    break;
                case HyperlinkKind.EmailAddress:
                    address = this.GetLinkData().MakeEmailAddress(this.textBoxEmailAddress.Text, this.textBoxEmailSubject.Text);
                    break;
                case HyperlinkKind.ExistingFile:
                    address = this.GetLinkData().MakeFileAddress(textBoxFilename.Text);
                    subAddress = this.GetLinkData().MakeFileSubAddress(textBoxFilenameBookmark.Text);
                    break;
                case HyperlinkKind.PlaceInWorkbook:
                    subAddress = this.GetLinkData().MakeCellSubAddress(textBoxCellReference.Text);
                    break;
            }
            if (kind != HyperlinkKind.None)
            {
                // The command's own hyperlink state is filled in before execution. All four values
                // are set, even null ones, so earlier values in that state are replaced.
                CellCommands.EditHyperlinkCommand editCommand = new CellCommands.EditHyperlinkCommand(this.GetRange());
                HyperlinkOperations.HyperlinkState state = editCommand.GetHyperlinkState();
                state.SetAddress(address);
                state.SetSubAddress(subAddress);
                state.SetScreenTip(screenTip);
                state.SetTextToDisplay(textToDisplay);
                this.ExecuteCommand(editCommand);
            }
            else if (this.GetHyperlinks().Count > 0)
            {
                // The remove command runs only when the range already has hyperlinks. Choosing
                // None on a plain range runs no command at all.
                CellCommands.RemoveHyperlinkCommand removeCommand = new CellCommands.RemoveHyperlinkCommand(this.GetRange());
                this.ExecuteCommand(removeCommand);
            }
        }
    }
    /// <summary>
    /// None, including a blank combo box, is always valid. Each other kind requires its main box to
    /// be non-empty. For a place in the workbook, the text must also resolve through FindTarget
    /// against the range, when a range exists. For example, "A1" passes only if FindTarget returns
    /// a target for it.
    /// </summary>
    internal override bool IsValid(object A_0)
    {
        bool valid = true;
        switch (this.GetSelectedKind())
        {
            case HyperlinkKind.WebAddress:
                valid = textBoxWebAddress.TextLength > 0;
                break;
            case HyperlinkKind.EmailAddress:
                valid = this.textBoxEmailAddress.TextLength > 0;
                break;
            case HyperlinkKind.ExistingFile:
                valid = textBoxFilename.TextLength > 0;
                break;
            case HyperlinkKind.PlaceInWorkbook:
                valid = textBoxCellReference.TextLength > 0;
                if (valid && this.HasRange())
                    valid = HyperlinkLookup.FindTarget(this.GetRange(), textBoxCellReference.Text) != null;
                break;
        }
        return valid;
    }
    internal override PanelKind GetPanelMode()
    {
        return PanelKind.Hyperlinks;
    }
    internal override string GetTitle()
    {
        return "Select or enter hyperlink options";
    }
    /// <summary>
    /// Visibility is updated first, so the shown group matches the new kind. Only a switch to None
    /// calls HandleChange here. Because index -1 also maps to None, blanking the combo in
    /// ApplyChangesCore also reaches HandleChange.
    /// </summary>
    private void OnComboBoxLinkToSelectedIndexChanged(object sender, EventArgs e)
    {
        this.UpdateVisibility();
        if (this.GetSelectedKind() == HyperlinkKind.None)
            this.HandleChange(sender);
    }
    private bool HasRange()
    {
        return this.GetValidator().HasRange;
    }
    /// <summary>
    /// Returns null when the range has no hyperlinks.
    /// </summary>
    private SpreadsheetGear.IHyperlink GetFirstHyperlink()
    {
        if (this.GetHyperlinks().Count <= 0)
            return null;
        return this.GetHyperlinks()[0];
    }
    private SpreadsheetGear.IHyperlinks GetHyperlinks()
    {
        return this.GetRange().Hyperlinks;
    }
    private LinkData GetLinkData()
    {
        return this.GetHost().GetLinkData();
    }
    private SpreadsheetGear.IRange GetRange()
    {
        return this.GetValidator().GetSelectedArea();
    }
    /// <summary>
    /// The mapping follows the item order None, Web Address, Email Address, Existing File, Place in
    /// This Workbook. For example, index 3 gives ExistingFile. Index 0, -1 and any unknown index
    /// all give None.
    /// </summary>
    private HyperlinkKind GetSelectedKind()
    {
        switch (this.comboBoxLinkTo.SelectedIndex)
        {
            case 0:
                break;
            case 1:
                return HyperlinkKind.WebAddress;
            case 2:
                return HyperlinkKind.EmailAddress;
            case 3:
                return HyperlinkKind.ExistingFile;
            case 4:
                return HyperlinkKind.PlaceInWorkbook;
            default:
                return HyperlinkKind.None;
        }
        return HyperlinkKind.None;
    }
    /// <summary>
    /// Reverses GetSelectedKind. None and any unlisted kind select index 0, the "None" item, not
    /// -1.
    /// </summary>
    private void SelectKind(HyperlinkKind A_0)
    {
        int selectedIndex = 0;
        switch (A_0)
        {
            case HyperlinkKind.WebAddress:
                selectedIndex = 1;
                break;
            case HyperlinkKind.EmailAddress:
                selectedIndex = 2;
                break;
            case HyperlinkKind.ExistingFile:
                selectedIndex = 3;
                break;
            case HyperlinkKind.PlaceInWorkbook:
                selectedIndex = 4;
                break;
        }
        this.comboBoxLinkTo.SelectedIndex = selectedIndex;
    }
    /// <summary>
    /// Every group is hidden first, then only the one for the current kind is shown, so at most one
    /// kind-specific group is visible at a time. None shows the web group but disabled. The options
    /// group is shown for every kind but enabled only when a real kind is chosen.
    /// </summary>
    private void UpdateVisibility()
    {
        HyperlinkKind kind = this.GetSelectedKind();
        this.tableLayoutPanelOptions.Visible = false;
        tableLayoutPanelWebAddress.Visible = false;
        this.tableLayoutPanelEmailAddress.Visible = false;
        tableLayoutPanelExistingFile.Visible = false;
        tableLayoutPanelCurrentWorkbook.Visible = false;
        switch (kind)
        {
            case HyperlinkKind.None:
            case HyperlinkKind.WebAddress:
                tableLayoutPanelWebAddress.Visible = true;
                break;
            case HyperlinkKind.EmailAddress:
                this.tableLayoutPanelEmailAddress.Visible = true;
                break;
            case HyperlinkKind.ExistingFile:
                tableLayoutPanelExistingFile.Visible = true;
                break;
            case HyperlinkKind.PlaceInWorkbook:
                tableLayoutPanelCurrentWorkbook.Visible = true;
                break;
        }
        this.tableLayoutPanelOptions.Visible = true;
        bool flag = kind != HyperlinkKind.None;
        tableLayoutPanelWebAddress.Enabled = flag;
        this.tableLayoutPanelEmailAddress.Enabled = flag;
        tableLayoutPanelExistingFile.Enabled = flag;
        tableLayoutPanelCurrentWorkbook.Enabled = flag;
        this.tableLayoutPanelOptions.Enabled = flag;
        this.RefreshBindings();
    }
    /// <summary>
    /// All four bindings are validated on each call, whichever kind is selected. The bindings share
    /// the display-text and screen-tip boxes.
    /// </summary>
    private void RefreshBindings()
    {
        webAddressBinding.Validate();
        emailAddressBinding.Validate();
        existingFileBinding.Validate();
        cellReferenceBinding.Validate();
    }
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // The components container is disposed only on an explicit dispose with managed resources,
        // and only when it was created.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
	private void InitializeComponent()
	{
		this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
		this.tableLayoutPanelWebAddress = new System.Windows.Forms.TableLayoutPanel();
		this.labelWebAddress = new System.Windows.Forms.Label();
		this.textBoxWebAddress = new System.Windows.Forms.TextBox();
		this.labelWebAddressBookmark = new System.Windows.Forms.Label();
		this.textBoxWebAddressBookmark = new System.Windows.Forms.TextBox();
		this.labelLinkTo = new System.Windows.Forms.Label();
		this.tableLayoutPanelEmailAddress = new System.Windows.Forms.TableLayoutPanel();
		this.labelEmailAddress = new System.Windows.Forms.Label();
		this.labelEmailSubject = new System.Windows.Forms.Label();
		this.textBoxEmailAddress = new System.Windows.Forms.TextBox();
		this.textBoxEmailSubject = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelExistingFile = new System.Windows.Forms.TableLayoutPanel();
		this.labelFilename = new System.Windows.Forms.Label();
		this.textBoxFilename = new System.Windows.Forms.TextBox();
		this.labelFilenameBookmark = new System.Windows.Forms.Label();
		this.textBoxFilenameBookmark = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelCurrentWorkbook = new System.Windows.Forms.TableLayoutPanel();
		this.labelCellReference = new System.Windows.Forms.Label();
		this.textBoxCellReference = new System.Windows.Forms.TextBox();
		this.comboBoxLinkTo = new System.Windows.Forms.ComboBox();
		this.tableLayoutPanelOptions = new System.Windows.Forms.TableLayoutPanel();
		this.labelTextToDisplay = new System.Windows.Forms.Label();
		this.labelScreenTip = new System.Windows.Forms.Label();
		this.textBoxTextToDisplay = new System.Windows.Forms.TextBox();
		this.textBoxScreenTip = new System.Windows.Forms.TextBox();
		this.tableLayoutPanelMain.SuspendLayout();
		this.tableLayoutPanelWebAddress.SuspendLayout();
		this.tableLayoutPanelEmailAddress.SuspendLayout();
		this.tableLayoutPanelExistingFile.SuspendLayout();
		this.tableLayoutPanelCurrentWorkbook.SuspendLayout();
		this.tableLayoutPanelOptions.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanelMain
		// 
		this.tableLayoutPanelMain.ColumnCount = 2;
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelWebAddress, 0, 5);
		this.tableLayoutPanelMain.Controls.Add(this.labelLinkTo, 0, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelEmailAddress, 0, 2);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelExistingFile, 0, 3);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCurrentWorkbook, 0, 4);
		this.tableLayoutPanelMain.Controls.Add(this.comboBoxLinkTo, 1, 0);
		this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 7);
		this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
		this.tableLayoutPanelMain.MinimumSize = new System.Drawing.Size(320, 220);
		this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
		this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(8);
		this.tableLayoutPanelMain.RowCount = 8;
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
		this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelMain.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.TabIndex = 0;
		// 
		// tableLayoutPanelWebAddress
		// 
		this.tableLayoutPanelWebAddress.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
		this.tableLayoutPanelWebAddress.AutoSize = true;
		this.tableLayoutPanelWebAddress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelWebAddress.ColumnCount = 1;
		this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelWebAddress, 2);
		this.tableLayoutPanelWebAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelWebAddress.Controls.Add(this.labelWebAddress, 0, 0);
		this.tableLayoutPanelWebAddress.Controls.Add(this.textBoxWebAddress, 0, 1);
		this.tableLayoutPanelWebAddress.Controls.Add(this.labelWebAddressBookmark, 0, 3);
		this.tableLayoutPanelWebAddress.Controls.Add(this.textBoxWebAddressBookmark, 0, 4);
		this.tableLayoutPanelWebAddress.Location = new System.Drawing.Point(11, 281);
		this.tableLayoutPanelWebAddress.Name = "tableLayoutPanelWebAddress";
		this.tableLayoutPanelWebAddress.RowCount = 5;
		this.tableLayoutPanelWebAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelWebAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelWebAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelWebAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelWebAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelWebAddress.Size = new System.Drawing.Size(458, 88);
		this.tableLayoutPanelWebAddress.TabIndex = 5;
		// 
		// labelWebAddress
		// 
		this.labelWebAddress.AutoSize = true;
		this.labelWebAddress.Location = new System.Drawing.Point(3, 0);
		this.labelWebAddress.Name = "labelWebAddress";
		this.labelWebAddress.Size = new System.Drawing.Size(73, 13);
		this.labelWebAddress.TabIndex = 0;
		this.labelWebAddress.Text = "W&eb address:";
		// 
		// textBoxWebAddress
		// 
		this.textBoxWebAddress.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxWebAddress.Location = new System.Drawing.Point(3, 16);
		this.textBoxWebAddress.Name = "textBoxWebAddress";
		this.textBoxWebAddress.Size = new System.Drawing.Size(452, 20);
		this.textBoxWebAddress.TabIndex = 1;
		// 
		// labelWebAddressBookmark
		// 
		this.labelWebAddressBookmark.AutoSize = true;
		this.labelWebAddressBookmark.Location = new System.Drawing.Point(3, 49);
		this.labelWebAddressBookmark.Name = "labelWebAddressBookmark";
		this.labelWebAddressBookmark.Size = new System.Drawing.Size(58, 13);
		this.labelWebAddressBookmark.TabIndex = 2;
		this.labelWebAddressBookmark.Text = "B&ookmark:";
		// 
		// textBoxWebAddressBookmark
		// 
		this.textBoxWebAddressBookmark.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxWebAddressBookmark.Location = new System.Drawing.Point(3, 65);
		this.textBoxWebAddressBookmark.Name = "textBoxWebAddressBookmark";
		this.textBoxWebAddressBookmark.Size = new System.Drawing.Size(452, 20);
		this.textBoxWebAddressBookmark.TabIndex = 3;
		// 
		// labelLinkTo
		// 
		this.labelLinkTo.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelLinkTo.AutoSize = true;
		this.labelLinkTo.Location = new System.Drawing.Point(11, 15);
		this.labelLinkTo.Name = "labelLinkTo";
		this.labelLinkTo.Size = new System.Drawing.Size(53, 13);
		this.labelLinkTo.TabIndex = 0;
		this.labelLinkTo.Text = "&Link type:";
		// 
		// tableLayoutPanelEmailAddress
		// 
		this.tableLayoutPanelEmailAddress.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
		this.tableLayoutPanelEmailAddress.AutoSize = true;
		this.tableLayoutPanelEmailAddress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelEmailAddress.ColumnCount = 1;
		this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelEmailAddress, 2);
		this.tableLayoutPanelEmailAddress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelEmailAddress.Controls.Add(this.labelEmailAddress, 0, 0);
		this.tableLayoutPanelEmailAddress.Controls.Add(this.labelEmailSubject, 0, 3);
		this.tableLayoutPanelEmailAddress.Controls.Add(this.textBoxEmailAddress, 0, 1);
		this.tableLayoutPanelEmailAddress.Controls.Add(this.textBoxEmailSubject, 0, 4);
		this.tableLayoutPanelEmailAddress.Location = new System.Drawing.Point(11, 48);
		this.tableLayoutPanelEmailAddress.Name = "tableLayoutPanelEmailAddress";
		this.tableLayoutPanelEmailAddress.RowCount = 5;
		this.tableLayoutPanelEmailAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelEmailAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelEmailAddress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelEmailAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelEmailAddress.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelEmailAddress.Size = new System.Drawing.Size(458, 88);
		this.tableLayoutPanelEmailAddress.TabIndex = 2;
		// 
		// labelEmailAddress
		// 
		this.labelEmailAddress.AutoSize = true;
		this.labelEmailAddress.Location = new System.Drawing.Point(3, 0);
		this.labelEmailAddress.Name = "labelEmailAddress";
		this.labelEmailAddress.Size = new System.Drawing.Size(78, 13);
		this.labelEmailAddress.TabIndex = 0;
		this.labelEmailAddress.Text = "&E-mail address:";
		// 
		// labelEmailSubject
		// 
		this.labelEmailSubject.AutoSize = true;
		this.labelEmailSubject.Location = new System.Drawing.Point(3, 49);
		this.labelEmailSubject.Name = "labelEmailSubject";
		this.labelEmailSubject.Size = new System.Drawing.Size(46, 13);
		this.labelEmailSubject.TabIndex = 2;
		this.labelEmailSubject.Text = "S&ubject:";
		// 
		// textBoxEmailAddress
		// 
		this.textBoxEmailAddress.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxEmailAddress.Location = new System.Drawing.Point(3, 16);
		this.textBoxEmailAddress.Name = "textBoxEmailAddress";
		this.textBoxEmailAddress.Size = new System.Drawing.Size(452, 20);
		this.textBoxEmailAddress.TabIndex = 1;
		// 
		// textBoxEmailSubject
		// 
		this.textBoxEmailSubject.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxEmailSubject.Location = new System.Drawing.Point(3, 65);
		this.textBoxEmailSubject.Name = "textBoxEmailSubject";
		this.textBoxEmailSubject.Size = new System.Drawing.Size(452, 20);
		this.textBoxEmailSubject.TabIndex = 3;
		// 
		// tableLayoutPanelExistingFile
		// 
		this.tableLayoutPanelExistingFile.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
		this.tableLayoutPanelExistingFile.AutoSize = true;
		this.tableLayoutPanelExistingFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelExistingFile.ColumnCount = 1;
		this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelExistingFile, 2);
		this.tableLayoutPanelExistingFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelExistingFile.Controls.Add(this.labelFilename, 0, 0);
		this.tableLayoutPanelExistingFile.Controls.Add(this.textBoxFilename, 0, 1);
		this.tableLayoutPanelExistingFile.Controls.Add(this.labelFilenameBookmark, 0, 3);
		this.tableLayoutPanelExistingFile.Controls.Add(this.textBoxFilenameBookmark, 0, 4);
		this.tableLayoutPanelExistingFile.Location = new System.Drawing.Point(11, 142);
		this.tableLayoutPanelExistingFile.Name = "tableLayoutPanelExistingFile";
		this.tableLayoutPanelExistingFile.RowCount = 5;
		this.tableLayoutPanelExistingFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelExistingFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelExistingFile.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelExistingFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelExistingFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelExistingFile.Size = new System.Drawing.Size(458, 88);
		this.tableLayoutPanelExistingFile.TabIndex = 3;
		// 
		// labelFilename
		// 
		this.labelFilename.AutoSize = true;
		this.labelFilename.Location = new System.Drawing.Point(3, 0);
		this.labelFilename.Name = "labelFilename";
		this.labelFilename.Size = new System.Drawing.Size(55, 13);
		this.labelFilename.TabIndex = 0;
		this.labelFilename.Text = "Fil&e name:";
		// 
		// textBoxFilename
		// 
		this.textBoxFilename.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxFilename.Location = new System.Drawing.Point(3, 16);
		this.textBoxFilename.Name = "textBoxFilename";
		this.textBoxFilename.Size = new System.Drawing.Size(452, 20);
		this.textBoxFilename.TabIndex = 1;
		// 
		// labelFilenameBookmark
		// 
		this.labelFilenameBookmark.AutoSize = true;
		this.labelFilenameBookmark.Location = new System.Drawing.Point(3, 49);
		this.labelFilenameBookmark.Name = "labelFilenameBookmark";
		this.labelFilenameBookmark.Size = new System.Drawing.Size(58, 13);
		this.labelFilenameBookmark.TabIndex = 2;
		this.labelFilenameBookmark.Text = "B&ookmark:";
		// 
		// textBoxFilenameBookmark
		// 
		this.textBoxFilenameBookmark.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxFilenameBookmark.Location = new System.Drawing.Point(3, 65);
		this.textBoxFilenameBookmark.Name = "textBoxFilenameBookmark";
		this.textBoxFilenameBookmark.Size = new System.Drawing.Size(452, 20);
		this.textBoxFilenameBookmark.TabIndex = 3;
		// 
		// tableLayoutPanelCurrentWorkbook
		// 
		this.tableLayoutPanelCurrentWorkbook.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
		this.tableLayoutPanelCurrentWorkbook.AutoSize = true;
		this.tableLayoutPanelCurrentWorkbook.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelCurrentWorkbook.ColumnCount = 1;
		this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelCurrentWorkbook, 2);
		this.tableLayoutPanelCurrentWorkbook.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelCurrentWorkbook.Controls.Add(this.labelCellReference, 0, 0);
		this.tableLayoutPanelCurrentWorkbook.Controls.Add(this.textBoxCellReference, 0, 1);
		this.tableLayoutPanelCurrentWorkbook.Location = new System.Drawing.Point(11, 236);
		this.tableLayoutPanelCurrentWorkbook.Name = "tableLayoutPanelCurrentWorkbook";
		this.tableLayoutPanelCurrentWorkbook.RowCount = 2;
		this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelCurrentWorkbook.Size = new System.Drawing.Size(458, 39);
		this.tableLayoutPanelCurrentWorkbook.TabIndex = 4;
		// 
		// labelCellReference
		// 
		this.labelCellReference.AutoSize = true;
		this.labelCellReference.Location = new System.Drawing.Point(3, 0);
		this.labelCellReference.Name = "labelCellReference";
		this.labelCellReference.Size = new System.Drawing.Size(154, 13);
		this.labelCellReference.TabIndex = 0;
		this.labelCellReference.Text = "C&ell reference or defined name:";
		// 
		// textBoxCellReference
		// 
		this.textBoxCellReference.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxCellReference.Location = new System.Drawing.Point(3, 16);
		this.textBoxCellReference.Name = "textBoxCellReference";
		this.textBoxCellReference.Size = new System.Drawing.Size(452, 20);
		this.textBoxCellReference.TabIndex = 1;
		// 
		// comboBoxLinkTo
		// 
		this.comboBoxLinkTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxLinkTo.FormattingEnabled = true;
		this.comboBoxLinkTo.Items.AddRange(new object[] {
            "None",
            "Web Address",
            "Email Address",
            "Existing File",
            "Place in This Workbook"});
		this.comboBoxLinkTo.Location = new System.Drawing.Point(70, 11);
		this.comboBoxLinkTo.Name = "comboBoxLinkTo";
		this.comboBoxLinkTo.Size = new System.Drawing.Size(165, 21);
		this.comboBoxLinkTo.TabIndex = 1;
		this.comboBoxLinkTo.SelectedIndexChanged += this.OnComboBoxLinkToSelectedIndexChanged;
		// 
		// tableLayoutPanelOptions
		// 
		this.tableLayoutPanelOptions.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
		this.tableLayoutPanelOptions.AutoSize = true;
		this.tableLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanelOptions.ColumnCount = 1;
		this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelOptions, 2);
		this.tableLayoutPanelOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanelOptions.Controls.Add(this.labelTextToDisplay, 0, 0);
		this.tableLayoutPanelOptions.Controls.Add(this.labelScreenTip, 0, 3);
		this.tableLayoutPanelOptions.Controls.Add(this.textBoxTextToDisplay, 0, 1);
		this.tableLayoutPanelOptions.Controls.Add(this.textBoxScreenTip, 0, 4);
		this.tableLayoutPanelOptions.Location = new System.Drawing.Point(11, 379);
		this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
		this.tableLayoutPanelOptions.RowCount = 5;
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanelOptions.Size = new System.Drawing.Size(458, 88);
		this.tableLayoutPanelOptions.TabIndex = 6;
		// 
		// labelTextToDisplay
		// 
		this.labelTextToDisplay.AutoSize = true;
		this.labelTextToDisplay.Location = new System.Drawing.Point(3, 0);
		this.labelTextToDisplay.Name = "labelTextToDisplay";
		this.labelTextToDisplay.Size = new System.Drawing.Size(78, 13);
		this.labelTextToDisplay.TabIndex = 0;
		this.labelTextToDisplay.Text = "&Text to display:";
		// 
		// labelScreenTip
		// 
		this.labelScreenTip.AutoSize = true;
		this.labelScreenTip.Location = new System.Drawing.Point(3, 49);
		this.labelScreenTip.Name = "labelScreenTip";
		this.labelScreenTip.Size = new System.Drawing.Size(58, 13);
		this.labelScreenTip.TabIndex = 2;
		this.labelScreenTip.Text = "Screen ti&p:";
		// 
		// textBoxTextToDisplay
		// 
		this.textBoxTextToDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxTextToDisplay.Location = new System.Drawing.Point(3, 16);
		this.textBoxTextToDisplay.Name = "textBoxTextToDisplay";
		this.textBoxTextToDisplay.Size = new System.Drawing.Size(452, 20);
		this.textBoxTextToDisplay.TabIndex = 1;
		// 
		// textBoxScreenTip
		// 
		this.textBoxScreenTip.Dock = System.Windows.Forms.DockStyle.Fill;
		this.textBoxScreenTip.Location = new System.Drawing.Point(3, 65);
		this.textBoxScreenTip.Name = "textBoxScreenTip";
		this.textBoxScreenTip.Size = new System.Drawing.Size(452, 20);
		this.textBoxScreenTip.TabIndex = 3;
		// 
		// PanelHyperlink
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tableLayoutPanelMain);
		this.Name = "PanelHyperlink";
		this.Size = new System.Drawing.Size(480, 480);
		this.tableLayoutPanelMain.ResumeLayout(false);
		this.tableLayoutPanelMain.PerformLayout();
		this.tableLayoutPanelWebAddress.ResumeLayout(false);
		this.tableLayoutPanelWebAddress.PerformLayout();
		this.tableLayoutPanelEmailAddress.ResumeLayout(false);
		this.tableLayoutPanelEmailAddress.PerformLayout();
		this.tableLayoutPanelExistingFile.ResumeLayout(false);
		this.tableLayoutPanelExistingFile.PerformLayout();
		this.tableLayoutPanelCurrentWorkbook.ResumeLayout(false);
		this.tableLayoutPanelCurrentWorkbook.PerformLayout();
		this.tableLayoutPanelOptions.ResumeLayout(false);
		this.tableLayoutPanelOptions.PerformLayout();
		this.ResumeLayout(false);
	}

    #endregion
}
