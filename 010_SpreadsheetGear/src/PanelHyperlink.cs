/*
 * Edits the hyperlink on the active range. RefreshContent reads the range's state through a
 * HyperlinkCommandBuilder and the host's HyperlinkFormatter, then fills the text boxes. ApplyValue
 * turns those boxes back into a set-hyperlink or remove-hyperlinks command. The link-type combo
 * box chooses which of four detail panels is shown; GetSelectedLinkKind and SelectLinkKind map
 * between combo indexes and LinkKind values. Validate requires the chosen kind's main field to be
 * non-empty. Four ControlBindings, one per address box, are refreshed whenever the panels or texts
 * change, and the range and formatter are fetched again on each call rather than stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
internal class PanelHyperlink : CommandHostControl
{
    /// <summary>
    /// Reads the hyperlink state on each refresh; its Refresh, IsDetermined and GetLinkKind answers
    /// decide whether and how the text boxes are repopulated.
    /// </summary>
    private HyperlinkCommandBuilder hyperlinkState;
    /// <summary>
    /// One binding per address box, each paired with its label. The display-text and screen-tip
    /// boxes are added as dependents of all four bindings, while each bookmark or subject box
    /// belongs only to its own address binding.
    /// </summary>
    private ControlBinding webAddressBinding;
    private ControlBinding emailAddressBinding;
    private ControlBinding fileNameBinding;
    private ControlBinding cellReferenceBinding;
    private IContainer components;
    private TableLayoutPanel tableLayoutPanelMain;
    private Label labelTextToDisplay;
    private TextBox textBoxTextToDisplay;
    private Label labelScreenTip;
    private TextBox textBoxScreenTip;
    private Label labelLinkTo;
    private ComboBox comboBoxLinkTo;
    private TableLayoutPanel tableLayoutPanelEmailAddress;
    private Label labelEmailAddress;
    private Label labelEmailSubject;
    private TextBox textBoxEmailAddress;
    private TextBox textBoxEmailSubject;
    private TableLayoutPanel tableLayoutPanelExistingFile;
    private TableLayoutPanel tableLayoutPanelCurrentWorkbook;
    private Label labelFilename;
    private TextBox textBoxFilename;
    private Label labelCellReference;
    private TextBox textBoxCellReference;
    private TableLayoutPanel tableLayoutPanelWebAddress;
    private Label labelWebAddress;
    private TextBox textBoxWebAddress;
    private Label labelFilenameBookmark;
    private TextBox textBoxFilenameBookmark;
    private Label labelWebAddressBookmark;
    private TextBox textBoxWebAddressBookmark;
    private TableLayoutPanel tableLayoutPanelOptions;
    // Methods
    public PanelHyperlink() : this(null)
    {
    }
/// <summary>
/// InitializeComponent must run first because the bindings are built from the designer-made text
/// boxes and labels; before it runs those fields are still null.
/// </summary>
internal PanelHyperlink(PanelHost host) : base(host)
    {
        this.InitializeComponent();
        this.hyperlinkState = new HyperlinkCommandBuilder();
        this.webAddressBinding = this.CreatePairBinding(this.textBoxWebAddress, this.labelWebAddress, true);
        this.webAddressBinding.AddDependent(this.textBoxWebAddressBookmark);
        this.webAddressBinding.AddDependent(this.textBoxTextToDisplay);
        this.webAddressBinding.AddDependent(this.textBoxScreenTip);
        this.emailAddressBinding = this.CreatePairBinding(this.textBoxEmailAddress, this.labelEmailAddress, true);
        this.emailAddressBinding.AddDependent(this.textBoxEmailSubject);
        this.emailAddressBinding.AddDependent(this.textBoxTextToDisplay);
        this.emailAddressBinding.AddDependent(this.textBoxScreenTip);
        this.fileNameBinding = this.CreatePairBinding(this.textBoxFilename, this.labelFilename, true);
        this.fileNameBinding.AddDependent(this.textBoxFilenameBookmark);
        this.fileNameBinding.AddDependent(this.textBoxTextToDisplay);
        this.fileNameBinding.AddDependent(this.textBoxScreenTip);
        this.cellReferenceBinding = this.CreatePairBinding(this.textBoxCellReference, this.labelCellReference, true);
        this.cellReferenceBinding.AddDependent(this.textBoxTextToDisplay);
        this.cellReferenceBinding.AddDependent(this.textBoxScreenTip);
     }
/// <summary>
/// The whole panel, combo box included, is enabled only when the selection info reports CanEdit.
/// </summary>
internal override void UpdateEnabledState()
    {
        this.Enabled = this.GetSelectionInfo().CanEdit();
     }
internal override void RefreshContent()
    {
        // Nothing is rewritten unless the builder's Refresh returns true; otherwise the text boxes
        // keep their current contents.
        if (this.hyperlinkState.Refresh(this.GetHost()))
        {
            // Every value starts null, so any box not filled below is cleared when the texts are
            // assigned. An undetermined state or LinkKind.None therefore clears every box.
            LinkKind linkKind = LinkKind.None;
            string webAddress = null;
            string webBookmark = null;
            string emailAddress = null;
            string emailSubject = null;
            string fileName = null;
            string fileBookmark = null;
            string cellReference = null;
            string textToDisplay = null;
            string screenTip = null;
            if (this.hyperlinkState.IsDetermined())
            {
                linkKind = this.hyperlinkState.GetLinkKind();
                if (linkKind != LinkKind.None)
                {
                    SpreadsheetGear.IHyperlink hyperlink = this.GetFirstHyperlink();
                    switch (linkKind)
                    {
                        case LinkKind.EmailAddress:
                        {
                            emailAddress = this.GetFormatter().GetEmailAddress(hyperlink);
                            emailSubject = this.GetFormatter().GetEmailSubject(hyperlink);
                            break;
                        }
                        case LinkKind.ExistingFile:
                        {
                            fileName = this.GetFormatter().GetFileName(hyperlink);
                            fileBookmark = this.GetFormatter().GetFileBookmark(hyperlink);
                            break;
                        }
                        case LinkKind.PlaceInWorkbook:
                        {
                            cellReference = this.GetFormatter().GetCellReference(hyperlink);
                            break;
                        }
                        // Any kind not listed above is read the same way as WebAddress, as a web
                        // address plus bookmark.
                        case LinkKind.WebAddress:
                        default:
                        {
                            webAddress = this.GetFormatter().GetWebAddress(hyperlink);
                            webBookmark = this.GetFormatter().GetWebBookmark(hyperlink);
                            break;
                        }
                    }
                    textToDisplay = hyperlink.TextToDisplay;
                    screenTip = hyperlink.ScreenTip;
                 }
             }
            // A determined state sets the combo box to the matching index, which raises
            // SelectedIndexChanged and redraws the panels. An undetermined state blanks it to -1.
            if (this.hyperlinkState.IsDetermined())
            {
                this.SelectLinkKind(linkKind);
             }
            else
            {
                int selectedIndex = this.comboBoxLinkTo.SelectedIndex;
                this.comboBoxLinkTo.SelectedIndex = -1;
                // Setting SelectedIndex to the value it already holds raises no
                // SelectedIndexChanged, so when it was already -1 the panels are updated here
                // directly.
                if (selectedIndex == -1)
                {
                    this.UpdateLinkPanels();
                 }
             }
            this.textBoxWebAddress.Text = webAddress;
            this.textBoxWebAddressBookmark.Text = webBookmark;
            this.textBoxEmailAddress.Text = emailAddress;
            this.textBoxEmailSubject.Text = emailSubject;
            this.textBoxFilename.Text = fileName;
            this.textBoxFilenameBookmark.Text = fileBookmark;
            this.textBoxCellReference.Text = cellReference;
            this.textBoxTextToDisplay.Text = textToDisplay;
            this.textBoxScreenTip.Text = screenTip;
            // Bindings are refreshed last, after every box holds its new text.
            this.RefreshBindings();
         }
     }
/// <summary>
/// Reads the chosen kind and the text boxes and runs one command against the active range; nothing
/// happens when no range is available.
/// </summary>
internal override void ApplyValue(object value)
    {
        if (this.IsRangeAvailable())
        {
            LinkKind linkKind = this.GetSelectedLinkKind();
            string address = null;
            string subAddress = null;
            string screenTip = this.textBoxScreenTip.Text;
            string textToDisplay = this.textBoxTextToDisplay.Text;
            // Each kind fills address, subAddress or both through the formatter. Email folds
            // address and subject into a single address, and a place in the workbook sets only the
            // sub-address, leaving address null.
            switch (linkKind)
            {
                case LinkKind.WebAddress:
                {
                    address = this.GetFormatter().ToWebAddress(this.textBoxWebAddress.Text);
                    subAddress = this.GetFormatter().ToWebBookmark(this.textBoxWebAddressBookmark.Text);
                    break;
                }
                case LinkKind.EmailAddress:
                {
                    address = this.GetFormatter().ToEmailAddress(this.textBoxEmailAddress.Text, this.textBoxEmailSubject.Text);
                    break;
                }
                case LinkKind.ExistingFile:
                {
                    address = this.GetFormatter().ToFileName(this.textBoxFilename.Text);
                    subAddress = this.GetFormatter().ToFileBookmark(this.textBoxFilenameBookmark.Text);
                    break;
                }
                case LinkKind.PlaceInWorkbook:
                {
                    subAddress = this.GetFormatter().ToCellReference(this.textBoxCellReference.Text);
                    break;
                }
            }
            // Any kind other than None sets the range's hyperlink through a SetHyperlinkCommand
            // whose builder receives all four values, null ones included.
            if (linkKind != LinkKind.None)
            {
                CommandHost.SetHyperlinkCommand setCommand = new CommandHost.SetHyperlinkCommand(this.GetRange());
                HyperlinkCommandBuilder builder = setCommand.GetBuilder();
                builder.SetAddress(address);
                builder.SetSubAddress(subAddress);
                builder.SetScreenTip(screenTip);
                builder.SetTextToDisplay(textToDisplay);
                this.ExecuteCommand(setCommand);
                return;
            }
            // With None selected, hyperlinks are removed, but the remove command runs only when
            // the range has at least one; None on a range without links does nothing.
            if (this.GetHyperlinks().Count > 0)
            {
                CommandHost.RemoveHyperlinksCommand removeCommand = new CommandHost.RemoveHyperlinksCommand(this.GetRange());
                this.ExecuteCommand(removeCommand);
             }
         }
     }
/// <summary>
/// Each kind is valid only when its main box has at least one character; bookmark and subject may
/// be empty. With None selected, valid stays true. For a place in the workbook, when a range is
/// available the text must also resolve: a non-empty reference for which
/// RangeHelper.GetReferencedRange returns null fails. Without a range, the length test alone
/// decides.
/// </summary>
internal override bool Validate(object value)
    {
        bool valid = true;
        switch (this.GetSelectedLinkKind())
        {
            case LinkKind.WebAddress:
            {
                return (this.textBoxWebAddress.TextLength > 0);
            }
            case LinkKind.EmailAddress:
            {
                return (this.textBoxEmailAddress.TextLength > 0);
            }
            case LinkKind.ExistingFile:
            {
                return (this.textBoxFilename.TextLength > 0);
            }
            case LinkKind.PlaceInWorkbook:
            {
                valid = this.textBoxCellReference.TextLength > 0;
                if (!valid || !this.IsRangeAvailable())
                {
                    break;
                }
                return (RangeHelper.GetReferencedRange(this.GetRange(), this.textBoxCellReference.Text) != null);
            }
        }
        return valid;
     }
    internal override PanelCategory GetDefaultMode()
    {
     return PanelCategory.Hyperlink;
    }
    internal override string GetStatusText()
    {
     return "Select or enter hyperlink options";
    }
/// <summary>
/// Every change of link type redraws the panels. Choosing None (index 0) applies at once through
/// RunOperation, while -1 only redraws.
/// </summary>
private void comboBoxLinkTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.UpdateLinkPanels();
        if ((this.comboBoxLinkTo.SelectedIndex != -1) && (this.GetSelectedLinkKind() == LinkKind.None))
        {
            this.RunOperation(sender);
        }
    }
    private bool IsRangeAvailable()
    {
     return this.GetActiveValidator().HasRange();
    }
    /// <summary>
    /// Returns null when the range has no hyperlinks, otherwise the first one; when there are
    /// several, only the first is read.
    /// </summary>
    private SpreadsheetGear.IHyperlink GetFirstHyperlink()
    {
        if (this.GetHyperlinks().Count <= 0)
        {
            return null;
        }
     return this.GetHyperlinks()[0];
    }
    private SpreadsheetGear.IHyperlinks GetHyperlinks()
    {
     return this.GetRange().Hyperlinks;
    }
    private HyperlinkFormatter GetFormatter()
    {
     return this.GetHost().GetHyperlinkFormatter();
    }
    /// <summary>
    /// The range is fetched from the active validator on every call and never stored in the panel.
    /// </summary>
    private SpreadsheetGear.IRange GetRange()
    {
     return this.GetActiveValidator().GetRange();
    }
    /// <summary>
    /// Index 0 and -1 (nothing selected) both map to None. This mapping must match the order of
    /// items added to comboBoxLinkTo and the reverse mapping in SelectLinkKind.
    /// </summary>
    private LinkKind GetSelectedLinkKind()
    {
        switch (this.comboBoxLinkTo.SelectedIndex)
        {
            case 1:
                return LinkKind.WebAddress;
            case 2:
                return LinkKind.EmailAddress;
            case 3:
                return LinkKind.ExistingFile;
            case 4:
                return LinkKind.PlaceInWorkbook;
            default:
                return LinkKind.None;
         }
     }
    /// <summary>
    /// Inverse of GetSelectedLinkKind; any kind not listed selects index 0, None.
    /// </summary>
    private void SelectLinkKind(LinkKind linkKind)
    {
        int index;
        switch (linkKind)
        {
            case LinkKind.WebAddress:
                index = 1;
                break;
            case LinkKind.EmailAddress:
                index = 2;
                break;
            case LinkKind.ExistingFile:
                index = 3;
                break;
            case LinkKind.PlaceInWorkbook:
                index = 4;
                break;
            default:
                index = 0;
                break;
         }
        this.comboBoxLinkTo.SelectedIndex = index;
     }
/// <summary>
/// All panels are hidden first, then exactly one detail panel plus the options panel is shown. None
/// reuses the web-address panel but disables every panel, so its boxes are visible yet cannot be
/// edited. Bindings are refreshed afterward so they match the new enabled state.
/// </summary>
private void UpdateLinkPanels()
    {
        LinkKind linkKind = this.GetSelectedLinkKind();
        this.tableLayoutPanelOptions.Visible = false;
        this.tableLayoutPanelWebAddress.Visible = false;
        this.tableLayoutPanelEmailAddress.Visible = false;
        this.tableLayoutPanelExistingFile.Visible = false;
        this.tableLayoutPanelCurrentWorkbook.Visible = false;
        switch (linkKind)
        {
            case LinkKind.None:
            case LinkKind.WebAddress:
            {
                this.tableLayoutPanelWebAddress.Visible = true;
                break;
            }
            case LinkKind.EmailAddress:
            {
                this.tableLayoutPanelEmailAddress.Visible = true;
                break;
            }
            case LinkKind.ExistingFile:
            {
                this.tableLayoutPanelExistingFile.Visible = true;
                break;
            }
            case LinkKind.PlaceInWorkbook:
            {
                this.tableLayoutPanelCurrentWorkbook.Visible = true;
                break;
            }
        }
        this.tableLayoutPanelOptions.Visible = true;
     
        bool enabled = linkKind != LinkKind.None;
        this.tableLayoutPanelWebAddress.Enabled = enabled;
        this.tableLayoutPanelEmailAddress.Enabled = enabled;
        this.tableLayoutPanelExistingFile.Enabled = enabled;
        this.tableLayoutPanelCurrentWorkbook.Enabled = enabled;
        this.tableLayoutPanelOptions.Enabled = enabled;
        this.RefreshBindings();
     }
/// <summary>
/// Refreshes all four bindings, whichever panel is visible.
/// </summary>
private void RefreshBindings()
    {
        this.webAddressBinding.Refresh();
        this.emailAddressBinding.Refresh();
        this.fileNameBinding.Refresh();
        this.cellReferenceBinding.Refresh();
    }
/// <summary>
/// Disposes the designer container only when called with disposing true, then lets the base class
/// release the control.
/// </summary>
protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
     
        base.Dispose(disposing);
     }
    /// <summary>
    /// Designer-built layout: a two-column main table holds the link-type label and combo box in
    /// row 0, then the email, file, workbook and web panels in rows 2 to 5, and the display-text
    /// and screen-tip panel in row 7. Rows 1 and 6 are fixed 10- and 4-pixel gaps. Combo items are
    /// added as None, Web Address, Email Address, Existing File, Place in This Workbook, the order
    /// the index mapping depends on, and the selection handler is wired here.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanelMain = new TableLayoutPanel();
        this.tableLayoutPanelWebAddress = new TableLayoutPanel();
        this.labelWebAddress = new Label();
        this.textBoxWebAddress = new TextBox();
        this.labelWebAddressBookmark = new Label();
        this.textBoxWebAddressBookmark = new TextBox();
        this.labelLinkTo = new Label();
        this.tableLayoutPanelEmailAddress = new TableLayoutPanel();
        this.labelEmailAddress = new Label();
        this.labelEmailSubject = new Label();
        this.textBoxEmailAddress = new TextBox();
        this.textBoxEmailSubject = new TextBox();
        this.tableLayoutPanelExistingFile = new TableLayoutPanel();
        this.labelFilename = new Label();
        this.textBoxFilename = new TextBox();
        this.labelFilenameBookmark = new Label();
        this.textBoxFilenameBookmark = new TextBox();
        this.tableLayoutPanelCurrentWorkbook = new TableLayoutPanel();
        this.labelCellReference = new Label();
        this.textBoxCellReference = new TextBox();
        this.comboBoxLinkTo = new ComboBox();
        this.tableLayoutPanelOptions = new TableLayoutPanel();
        this.labelTextToDisplay = new Label();
        this.labelScreenTip = new Label();
        this.textBoxTextToDisplay = new TextBox();
        this.textBoxScreenTip = new TextBox();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tableLayoutPanelWebAddress.SuspendLayout();
        this.tableLayoutPanelEmailAddress.SuspendLayout();
        this.tableLayoutPanelExistingFile.SuspendLayout();
        this.tableLayoutPanelCurrentWorkbook.SuspendLayout();
        this.tableLayoutPanelOptions.SuspendLayout();
        this.SuspendLayout();
        this.tableLayoutPanelMain.ColumnCount = 2;
        ColumnStyle[] columnStyleArray1 = new ColumnStyle[] {
            new ColumnStyle(SizeType.Percent, 100F)
        };
        this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanelMain.ColumnStyles.Add(columnStyleArray1[0]);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelWebAddress, 0, 5);
        this.tableLayoutPanelMain.Controls.Add(this.labelLinkTo, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelEmailAddress, 0, 2);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelExistingFile, 0, 3);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelCurrentWorkbook, 0, 4);
        this.tableLayoutPanelMain.Controls.Add(this.comboBoxLinkTo, 1, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOptions, 0, 7);
        this.tableLayoutPanelMain.Dock = DockStyle.Fill;
        this.tableLayoutPanelMain.Location = new Point(0, 0);
        this.tableLayoutPanelMain.Margin = new Padding(0);
        this.tableLayoutPanelMain.MinimumSize = new Size(320, 220);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.Padding = new Padding(8);
        this.tableLayoutPanelMain.RowCount = 8;
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
        this.tableLayoutPanelMain.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelMain.Size = new Size(480, 480);
        this.tableLayoutPanelMain.TabIndex = 0;
        this.tableLayoutPanelWebAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tableLayoutPanelWebAddress.AutoSize = true;
        this.tableLayoutPanelWebAddress.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelWebAddress.ColumnCount = 1;
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelWebAddress, 2);
        ColumnStyle[] columnStyleArray2 = new ColumnStyle[] {
            new ColumnStyle(SizeType.Percent, 100F)
        };
        this.tableLayoutPanelWebAddress.ColumnStyles.Add(columnStyleArray2[0]);
        this.tableLayoutPanelWebAddress.Controls.Add(this.labelWebAddress, 0, 0);
        this.tableLayoutPanelWebAddress.Controls.Add(this.textBoxWebAddress, 0, 1);
        this.tableLayoutPanelWebAddress.Controls.Add(this.labelWebAddressBookmark, 0, 3);
        this.tableLayoutPanelWebAddress.Controls.Add(this.textBoxWebAddressBookmark, 0, 4);
        this.tableLayoutPanelWebAddress.Location = new Point(11, 0x119);
        this.tableLayoutPanelWebAddress.Name = "tableLayoutPanelWebAddress";
        this.tableLayoutPanelWebAddress.RowCount = 5;
        this.tableLayoutPanelWebAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelWebAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelWebAddress.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelWebAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelWebAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelWebAddress.Size = new Size(0x1ca, 0x58);
        this.tableLayoutPanelWebAddress.TabIndex = 5;
        this.labelWebAddress.AutoSize = true;
        this.labelWebAddress.Location = new Point(3, 0);
        this.labelWebAddress.Name = "labelWebAddress";
        this.labelWebAddress.Size = new Size(0x49, 13);
        this.labelWebAddress.TabIndex = 0;
        this.labelWebAddress.Text = "W&eb address:";
        this.textBoxWebAddress.Dock = DockStyle.Fill;
        this.textBoxWebAddress.Location = new Point(3, 0x10);
        this.textBoxWebAddress.Name = "textBoxWebAddress";
        this.textBoxWebAddress.Size = new Size(0x1c4, 20);
        this.textBoxWebAddress.TabIndex = 1;
        this.labelWebAddressBookmark.AutoSize = true;
        this.labelWebAddressBookmark.Location = new Point(3, 0x31);
        this.labelWebAddressBookmark.Name = "labelWebAddressBookmark";
        this.labelWebAddressBookmark.Size = new Size(0x3a, 13);
        this.labelWebAddressBookmark.TabIndex = 2;
        this.labelWebAddressBookmark.Text = "B&ookmark:";
        this.textBoxWebAddressBookmark.Dock = DockStyle.Fill;
        this.textBoxWebAddressBookmark.Location = new Point(3, 0x41);
        this.textBoxWebAddressBookmark.Name = "textBoxWebAddressBookmark";
        this.textBoxWebAddressBookmark.Size = new Size(0x1c4, 20);
        this.textBoxWebAddressBookmark.TabIndex = 3;
        this.labelLinkTo.Anchor = AnchorStyles.Left;
        this.labelLinkTo.AutoSize = true;
        this.labelLinkTo.Location = new Point(11, 15);
        this.labelLinkTo.Name = "labelLinkTo";
        this.labelLinkTo.Size = new Size(0x35, 13);
        this.labelLinkTo.TabIndex = 0;
        this.labelLinkTo.Text = "&Link type:";
        this.tableLayoutPanelEmailAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tableLayoutPanelEmailAddress.AutoSize = true;
        this.tableLayoutPanelEmailAddress.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelEmailAddress.ColumnCount = 1;
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelEmailAddress, 2);
        ColumnStyle[] columnStyleArray3 = new ColumnStyle[] {
            new ColumnStyle(SizeType.Percent, 100F)
        };
        this.tableLayoutPanelEmailAddress.ColumnStyles.Add(columnStyleArray3[0]);
        this.tableLayoutPanelEmailAddress.Controls.Add(this.labelEmailAddress, 0, 0);
        this.tableLayoutPanelEmailAddress.Controls.Add(this.labelEmailSubject, 0, 3);
        this.tableLayoutPanelEmailAddress.Controls.Add(this.textBoxEmailAddress, 0, 1);
        this.tableLayoutPanelEmailAddress.Controls.Add(this.textBoxEmailSubject, 0, 4);
        this.tableLayoutPanelEmailAddress.Location = new Point(11, 0x30);
        this.tableLayoutPanelEmailAddress.Name = "tableLayoutPanelEmailAddress";
        this.tableLayoutPanelEmailAddress.RowCount = 5;
        this.tableLayoutPanelEmailAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelEmailAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelEmailAddress.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelEmailAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelEmailAddress.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelEmailAddress.Size = new Size(0x1ca, 0x58);
        this.tableLayoutPanelEmailAddress.TabIndex = 2;
        this.labelEmailAddress.AutoSize = true;
        this.labelEmailAddress.Location = new Point(3, 0);
        this.labelEmailAddress.Name = "labelEmailAddress";
        this.labelEmailAddress.Size = new Size(0x4e, 13);
        this.labelEmailAddress.TabIndex = 0;
        this.labelEmailAddress.Text = "&E-mail address:";
        this.labelEmailSubject.AutoSize = true;
        this.labelEmailSubject.Location = new Point(3, 0x31);
        this.labelEmailSubject.Name = "labelEmailSubject";
        this.labelEmailSubject.Size = new Size(0x2e, 13);
        this.labelEmailSubject.TabIndex = 2;
        this.labelEmailSubject.Text = "S&ubject:";
        this.textBoxEmailAddress.Dock = DockStyle.Fill;
        this.textBoxEmailAddress.Location = new Point(3, 0x10);
        this.textBoxEmailAddress.Name = "textBoxEmailAddress";
        this.textBoxEmailAddress.Size = new Size(0x1c4, 20);
        this.textBoxEmailAddress.TabIndex = 1;
        this.textBoxEmailSubject.Dock = DockStyle.Fill;
        this.textBoxEmailSubject.Location = new Point(3, 0x41);
        this.textBoxEmailSubject.Name = "textBoxEmailSubject";
        this.textBoxEmailSubject.Size = new Size(0x1c4, 20);
        this.textBoxEmailSubject.TabIndex = 3;
        this.tableLayoutPanelExistingFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tableLayoutPanelExistingFile.AutoSize = true;
        this.tableLayoutPanelExistingFile.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelExistingFile.ColumnCount = 1;
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelExistingFile, 2);
        ColumnStyle[] columnStyleArray4 = new ColumnStyle[] {
            new ColumnStyle(SizeType.Percent, 100F)
        };
        this.tableLayoutPanelExistingFile.ColumnStyles.Add(columnStyleArray4[0]);
        this.tableLayoutPanelExistingFile.Controls.Add(this.labelFilename, 0, 0);
        this.tableLayoutPanelExistingFile.Controls.Add(this.textBoxFilename, 0, 1);
        this.tableLayoutPanelExistingFile.Controls.Add(this.labelFilenameBookmark, 0, 3);
        this.tableLayoutPanelExistingFile.Controls.Add(this.textBoxFilenameBookmark, 0, 4);
        this.tableLayoutPanelExistingFile.Location = new Point(11, 142);
        this.tableLayoutPanelExistingFile.Name = "tableLayoutPanelExistingFile";
        this.tableLayoutPanelExistingFile.RowCount = 5;
        this.tableLayoutPanelExistingFile.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelExistingFile.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelExistingFile.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelExistingFile.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelExistingFile.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelExistingFile.Size = new Size(0x1ca, 0x58);
        this.tableLayoutPanelExistingFile.TabIndex = 3;
        this.labelFilename.AutoSize = true;
        this.labelFilename.Location = new Point(3, 0);
        this.labelFilename.Name = "labelFilename";
        this.labelFilename.Size = new Size(0x37, 13);
        this.labelFilename.TabIndex = 0;
        this.labelFilename.Text = "Fil&e name:";
        this.textBoxFilename.Dock = DockStyle.Fill;
        this.textBoxFilename.Location = new Point(3, 0x10);
        this.textBoxFilename.Name = "textBoxFilename";
        this.textBoxFilename.Size = new Size(0x1c4, 20);
        this.textBoxFilename.TabIndex = 1;
        this.labelFilenameBookmark.AutoSize = true;
        this.labelFilenameBookmark.Location = new Point(3, 0x31);
        this.labelFilenameBookmark.Name = "labelFilenameBookmark";
        this.labelFilenameBookmark.Size = new Size(0x3a, 13);
        this.labelFilenameBookmark.TabIndex = 2;
        this.labelFilenameBookmark.Text = "B&ookmark:";
        this.textBoxFilenameBookmark.Dock = DockStyle.Fill;
        this.textBoxFilenameBookmark.Location = new Point(3, 0x41);
        this.textBoxFilenameBookmark.Name = "textBoxFilenameBookmark";
        this.textBoxFilenameBookmark.Size = new Size(0x1c4, 20);
        this.textBoxFilenameBookmark.TabIndex = 3;
        this.tableLayoutPanelCurrentWorkbook.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tableLayoutPanelCurrentWorkbook.AutoSize = true;
        this.tableLayoutPanelCurrentWorkbook.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelCurrentWorkbook.ColumnCount = 1;
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelCurrentWorkbook, 2);
        ColumnStyle[] columnStyleArray5 = new ColumnStyle[] {
            new ColumnStyle(SizeType.Percent, 100F)
        };
        this.tableLayoutPanelCurrentWorkbook.ColumnStyles.Add(columnStyleArray5[0]);
        this.tableLayoutPanelCurrentWorkbook.Controls.Add(this.labelCellReference, 0, 0);
        this.tableLayoutPanelCurrentWorkbook.Controls.Add(this.textBoxCellReference, 0, 1);
        this.tableLayoutPanelCurrentWorkbook.Location = new Point(11, 0xec);
        this.tableLayoutPanelCurrentWorkbook.Name = "tableLayoutPanelCurrentWorkbook";
        this.tableLayoutPanelCurrentWorkbook.RowCount = 2;
        this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelCurrentWorkbook.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelCurrentWorkbook.Size = new Size(0x1ca, 0x27);
        this.tableLayoutPanelCurrentWorkbook.TabIndex = 4;
        this.labelCellReference.AutoSize = true;
        this.labelCellReference.Location = new Point(3, 0);
        this.labelCellReference.Name = "labelCellReference";
        this.labelCellReference.Size = new Size(154, 13);
        this.labelCellReference.TabIndex = 0;
        this.labelCellReference.Text = "C&ell reference or defined name:";
        this.textBoxCellReference.Dock = DockStyle.Fill;
        this.textBoxCellReference.Location = new Point(3, 0x10);
        this.textBoxCellReference.Name = "textBoxCellReference";
        this.textBoxCellReference.Size = new Size(0x1c4, 20);
        this.textBoxCellReference.TabIndex = 1;
        this.comboBoxLinkTo.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxLinkTo.FormattingEnabled = true;
        this.comboBoxLinkTo.Items.AddRange(new object[] { "None", "Web Address", "Email Address", "Existing File", "Place in This Workbook" });
        this.comboBoxLinkTo.Location = new Point(70, 11);
        this.comboBoxLinkTo.Name = "comboBoxLinkTo";
        this.comboBoxLinkTo.Size = new Size(0xa5, 0x15);
        this.comboBoxLinkTo.TabIndex = 1;
        this.comboBoxLinkTo.SelectedIndexChanged += new EventHandler(this.comboBoxLinkTo_SelectedIndexChanged);
        this.tableLayoutPanelOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.tableLayoutPanelOptions.AutoSize = true;
        this.tableLayoutPanelOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelOptions.ColumnCount = 1;
        this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelOptions, 2);
        ColumnStyle[] columnStyleArray6 = new ColumnStyle[] {
            new ColumnStyle(SizeType.Percent, 100F)
        };
        this.tableLayoutPanelOptions.ColumnStyles.Add(columnStyleArray6[0]);
        this.tableLayoutPanelOptions.Controls.Add(this.labelTextToDisplay, 0, 0);
        this.tableLayoutPanelOptions.Controls.Add(this.labelScreenTip, 0, 3);
        this.tableLayoutPanelOptions.Controls.Add(this.textBoxTextToDisplay, 0, 1);
        this.tableLayoutPanelOptions.Controls.Add(this.textBoxScreenTip, 0, 4);
        this.tableLayoutPanelOptions.Location = new Point(11, 0x17b);
        this.tableLayoutPanelOptions.Name = "tableLayoutPanelOptions";
        this.tableLayoutPanelOptions.RowCount = 5;
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle());
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelOptions.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.tableLayoutPanelOptions.Size = new Size(0x1ca, 0x58);
        this.tableLayoutPanelOptions.TabIndex = 6;
        this.labelTextToDisplay.AutoSize = true;
        this.labelTextToDisplay.Location = new Point(3, 0);
        this.labelTextToDisplay.Name = "labelTextToDisplay";
        this.labelTextToDisplay.Size = new Size(0x4e, 13);
        this.labelTextToDisplay.TabIndex = 0;
        this.labelTextToDisplay.Text = "&Text to display:";
        this.labelScreenTip.AutoSize = true;
        this.labelScreenTip.Location = new Point(3, 0x31);
        this.labelScreenTip.Name = "labelScreenTip";
        this.labelScreenTip.Size = new Size(0x3a, 13);
        this.labelScreenTip.TabIndex = 2;
        this.labelScreenTip.Text = "Screen ti&p:";
        this.textBoxTextToDisplay.Dock = DockStyle.Fill;
        this.textBoxTextToDisplay.Location = new Point(3, 0x10);
        this.textBoxTextToDisplay.Name = "textBoxTextToDisplay";
        this.textBoxTextToDisplay.Size = new Size(0x1c4, 20);
        this.textBoxTextToDisplay.TabIndex = 1;
        this.textBoxScreenTip.Dock = DockStyle.Fill;
        this.textBoxScreenTip.Location = new Point(3, 0x41);
        this.textBoxScreenTip.Name = "textBoxScreenTip";
        this.textBoxScreenTip.Size = new Size(0x1c4, 20);
        this.textBoxScreenTip.TabIndex = 3;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "PanelHyperlink";
        this.Size = new Size(480, 480);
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
 }
