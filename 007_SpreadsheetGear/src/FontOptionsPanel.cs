using System.Windows.Forms;

/// <summary>
/// Options panel for the font of a range, a shape's text or a chart element: name, style, size,
/// underline, colour and strikethrough of the format target a node hands it.
/// </summary>
internal partial class FontOptionsPanel : OptionsPanelBase
{
    private BindingBase.FontBinding fontController;

    public FontOptionsPanel() : this(null) { }

    /// <summary>
    /// Bold and italic are chosen through the style list; their check boxes are made for the
    /// binding only and never shown.
    /// </summary>
    internal FontOptionsPanel(PanelContext context) : base(context)
    {
        this.InitializeComponent();
        this.fontController = new BindingBase.FontBinding(this.GetHost(), this, this.labelFontName, this.labelFontSize, this.listBoxFontName, this.listBoxFontStyle, this.listBoxFontSize, this.comboBoxUnderline, this.colorPickerColor, this.checkBoxStrikethrough, new CheckBox(), new CheckBox());
    }

    /// <summary>
    /// Binds the panel to the font of the target and shows its current values.
    /// </summary>
    internal void ApplyChanges(FormatOperations.FormatTarget font)
    {
        this.fontController.SetModel(font);
    }

    internal override string GetTitle()
    {
        return "Select font options";
    }
}
