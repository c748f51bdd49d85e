using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;

/// <summary>
/// User control that shows the details of a shape as text.
/// </summary>
internal class ShapeInfoPanel : OptionsPanelBase
{
    private IShape shape;

    private System.Windows.Forms.TextBox textBox;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ShapeInfoPanel()
        : this(null)
    { }

    /// <summary>
    /// Constructor with a parent panel context.
    /// </summary>
    /// <param name="context">Parent panel context.</param>
    internal ShapeInfoPanel(PanelContext context) : base(context)
    {
        this.InitializeComponent();
        // The text box is added after InitializeComponent so that, docked to Fill, it covers the
        // whole panel.
        this.textBox = new TextBox();
        this.textBox.Multiline = true;
        this.textBox.ScrollBars = ScrollBars.Both;
        this.textBox.BorderStyle = BorderStyle.None;
        this.textBox.Dock = DockStyle.Fill;
        this.Controls.Add(this.textBox);
    }

    /// <summary>
    /// Sets the shape shown by the panel.
    /// </summary>
    internal void SetShape(IShape shape)
    {
        // ApplyChangesCore reads this field, so it is set before committing.
        this.shape = shape;
        base.Commit();
    }

    internal override void ApplyChangesCore()
    {
        // Throws if no shape has been set or the shape is null.
        this.textBox.Text = shape.ToString();
    }

    /// <summary>
    /// Incoming values are ignored. The text comes only from the stored shape.
    /// </summary>
    internal override void ApplyValue(object value)
    {
         
    }

    internal override string GetTitle()
    {
        return "Shape information (Debug Build Only)";
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
            this.components.Dispose();
        base.Dispose(disposing);
    }

    // <summary>
    // Designer method to initialize the component.
    // </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // PanelShape
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoScroll = true;
        this.Name = "PanelShape";
        this.Size = new System.Drawing.Size(271, 286);
        this.ResumeLayout(false);

    }
}
