/// <summary>
/// Options panel of the plot area, up bars or down bars of a chart: their fill and line are set in
/// the nodes below; the panel itself holds no options.
/// </summary>
internal partial class BarStyleEditor : OptionsPanelBase
{
    public BarStyleEditor() : this(null) { }

    internal BarStyleEditor(PanelContext context) : base(context)
    {
        this.InitializeComponent();
    }

    internal override string GetTitle()
    {
        return "Select fill or line options";
    }
}
