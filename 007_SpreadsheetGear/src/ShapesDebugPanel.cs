internal partial class ShapesDebugPanel : OptionsPanelBase {
    private SpreadsheetGear.Shapes.IShapes shapes;

    public ShapesDebugPanel() : this(null) {
    }

    internal ShapesDebugPanel(PanelContext context) : base(context) {
        this.InitializeComponent();
    }

    /// <summary>
    /// Stores the collection first, then runs the base Commit, so that commit already sees the new
    /// shapes.
    /// </summary>
    internal void SetShapes(SpreadsheetGear.Shapes.IShapes shapes) {
        this.shapes = shapes;
        base.Commit();
    }

    /// <summary>
    /// Empty override: applying changes writes nothing back through this panel.
    /// </summary>
    internal override void ApplyChangesCore() {
    }

    /// <summary>
    /// Empty override: values passed in are ignored and leave the panel unchanged.
    /// </summary>
    internal override void ApplyValue(object value) {
    }

    internal override string GetTitle() {
        return "Shapes (Debug Build Only)";
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
}
