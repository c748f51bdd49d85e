internal partial class HyperlinkPanel : OptionsPanelBase
{
    private HyperlinkOperations.HyperlinkState hyperlinkState;
    private ControlBinding webAddressBinding;
    private ControlBinding emailAddressBinding;
    private ControlBinding existingFileBinding;
    private ControlBinding cellReferenceBinding;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
    private System.Windows.Forms.Label labelTextToDisplay;
    private System.Windows.Forms.TextBox textBoxTextToDisplay;
    private System.Windows.Forms.Label labelScreenTip;
    private System.Windows.Forms.TextBox textBoxScreenTip;
    private System.Windows.Forms.Label labelLinkTo;
    private System.Windows.Forms.ComboBox comboBoxLinkTo;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelEmailAddress;
    private System.Windows.Forms.Label labelEmailAddress;
    private System.Windows.Forms.Label labelEmailSubject;
    private System.Windows.Forms.TextBox textBoxEmailAddress;
    private System.Windows.Forms.TextBox textBoxEmailSubject;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelExistingFile;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelCurrentWorkbook;
    private System.Windows.Forms.Label labelFilename;
    private System.Windows.Forms.TextBox textBoxFilename;
    private System.Windows.Forms.Label labelCellReference;
    private System.Windows.Forms.TextBox textBoxCellReference;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelWebAddress;
    private System.Windows.Forms.Label labelWebAddress;
    private System.Windows.Forms.TextBox textBoxWebAddress;
    private System.Windows.Forms.Label labelFilenameBookmark;
    private System.Windows.Forms.TextBox textBoxFilenameBookmark;
    private System.Windows.Forms.Label labelWebAddressBookmark;
    private System.Windows.Forms.TextBox textBoxWebAddressBookmark;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOptions;
}
