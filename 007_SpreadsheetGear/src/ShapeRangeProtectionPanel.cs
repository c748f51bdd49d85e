internal partial class ShapeRangeProtectionPanel : OptionsPanelBase {
    private ShapeProtectionController controller;

    public ShapeRangeProtectionPanel() : this(null) {
    }

    internal ShapeRangeProtectionPanel(PanelContext context) : base(context) {
        this.InitializeComponent();
        // The controller gets the host, this panel and both check boxes, and handles their values.
        controller = new ShapeProtectionController(this.GetHost(), this, this.checkBoxLocked, this.checkBoxLockText);
    }

    internal override void Commit() {
        // Commit makes no layout changes here; it only asks the controller to refresh the two
        // check boxes.
        controller.Refresh();
    }

    internal override string GetTitle() {
        return "Select protection options";
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
}
