internal partial class ShapeRangeControlPanel : OptionsPanelBase {
    private ShapeRangeController controller;

    public ShapeRangeControlPanel() : this(null) {
    }

    internal ShapeRangeControlPanel(PanelContext context) : base(context) {
        this.InitializeComponent();
        // The list holds the three state buttons in the order unchecked, checked, indeterminate
        // and goes to the controller together with the text boxes and numeric inputs, so each
        // input control is handed over once at construction.
        System.Collections.Generic.List<System.Windows.Forms.RadioButton> radioButtons = new System.Collections.Generic.List<System.Windows.Forms.RadioButton>(3);
        radioButtons.Add(this.radioButtonUnchecked);
        radioButtons.Add(this.radioButtonChecked);
        radioButtons.Add(this.radioButtonIndeterminate);
        controller = new ShapeRangeController(this.GetHost(), this, this.GetErrorProvider(), this.textBoxText, this.textBoxLinkedCell, this.textBoxListFillRange, this.textBoxDropDownLines, this.numericUpDownMinimum, this.numericUpDownMaximum, this.numericUpDownSmallChange, this.numericUpDownLargeChange, radioButtons);
    }

    internal override void Commit() {
        // Layout changes only when the validator reports shapes; with no shapes every control
        // keeps its earlier visibility and only the controller refresh below runs.
        if (this.GetValidator().HasShapes) {
            ReadFlags2 flags = this.GetValidator().GetShapeFlags();
            // Each bit of the flags returned by GetShapeFlags switches one group of controls; for
            // example flags holding only Flag6 show the scroll-values table but leave the
            // large-change input disabled, because that needs Flag7 as well.
            bool hasText = (flags & ReadFlags2.Flag8) != 0;
            bool hasLinkedCell = (flags & ReadFlags2.Flag4) != 0;
            bool hasListFillRange = (flags & ReadFlags2.Flag5) != 0;
            bool hasDropDownLines = (flags & ReadFlags2.Flag3) != 0;
            bool hasScrollValues = (flags & ReadFlags2.Flag6) != 0;
            bool hasLargeChange = (flags & ReadFlags2.Flag7) != 0;
            bool hasCheckedValues = (flags & ReadFlags2.Flag1) != 0;
            bool allowsIndeterminate = (flags & ReadFlags2.Flag2) != 0;
            this.labelText.Visible = hasText;
            this.textBoxText.Visible = hasText;
            this.labelLinkedCell.Visible = hasLinkedCell;
            this.textBoxLinkedCell.Visible = hasLinkedCell;
            this.labelListFillRange.Visible = hasListFillRange;
            this.textBoxListFillRange.Visible = hasListFillRange;
            this.labelDropDownLines.Visible = hasDropDownLines;
            this.textBoxDropDownLines.Visible = hasDropDownLines;
            this.tableLayoutPanelScrollValues.Visible = hasScrollValues;
            // Large change is enabled or disabled rather than hidden, so it stays in place inside
            // the scroll-values table whenever that table is shown.
            this.labelLargeChange.Enabled = hasLargeChange;
            this.numericUpDownLargeChange.Enabled = hasLargeChange;
            this.tableLayoutPanelCheckedValues.Visible = hasCheckedValues;
            this.radioButtonIndeterminate.Enabled = allowsIndeterminate;
            // Each section line shows only when at least one field under it is visible; flags
            // holding only Flag1 hide the properties line and show the value line.
            this.lineLabelProperties.Visible = hasText | hasLinkedCell | hasListFillRange | hasDropDownLines;
            this.lineLabelValue.Visible = hasScrollValues | hasCheckedValues;
        }
        // The refresh runs after the visibility updates and also when there are no shapes, so the
        // controller always gets the call on commit.
        controller.Refresh();
    }

    internal override string GetTitle() {
        return "Select or enter control options";
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
}
