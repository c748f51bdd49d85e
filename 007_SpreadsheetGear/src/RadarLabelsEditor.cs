/// <summary>
/// Options panel of the axis labels of a radar chart: their number format, alignment and font are
/// set in the nodes below; the panel itself holds no options.
/// </summary>
internal partial class RadarLabelsEditor : OptionsPanelBase
{
    public RadarLabelsEditor() : this(null) { }

    internal RadarLabelsEditor(PanelContext context) : base(context)
    {
        this.InitializeComponent();
    }

    internal override string GetTitle()
    {
        return "Select radar axis label options";
    }
}
