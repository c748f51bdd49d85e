/*
 * Draws a preview of one border line style inside a picker item and supplies its tooltip text. The
 * constructor stores the owning context and the style. DrawShape reads the line color from that
 * context on every paint. It draws the chosen style across the item, inset 7 pixels from the left
 * and 8 from the right, centred vertically, and then draws the item frame.
 */
using System;
using System.Drawing;

#region BorderStylePainter

internal partial class BorderStylePainter : PickerItemBase
{
    /// <summary>
    /// Dash pattern for hairline previews, set once by the static constructor to one unit drawn and
    /// one unit skipped.
    /// </summary>
    private static float[] ᜂ;
    /// <summary>
    /// Supplies the line color, which is read on each DrawShape call rather than cached.
    /// </summary>
    private BorderContext owner;
    private BorderLineStyle borderStyle;

    #region Constructor

    internal BorderStylePainter
        (
        BorderContext context,
        int id,
        BorderLineStyle style)
        : base(id)
    {
        this.owner = context;
        this.borderStyle = style;
    }
    #endregion Constructor

    #region Properties

    internal BorderLineStyle GetBorderStyle()
    {
        return this.borderStyle;
    }
    #endregion Properties

    #region Methods

    #region Public Methods

    internal override string GetToolTipText()
    {
        // Fallback text for any style value not matched by the switch below.
        string name = "Border Style";

        switch (this.GetBorderStyle())
        {
            case BorderLineStyle.Double: name = "Double"; break;
            case BorderLineStyle.Hairline: name = "Hairline"; break;
            case BorderLineStyle.Medium: name = "Medium"; break;
            case BorderLineStyle.None: name = "None"; break;
            case BorderLineStyle.Thick: name = "Thick"; break;
            case BorderLineStyle.Thin: name = "Thin"; break;
        }

        return name;
    }

    internal override void DrawShape(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, bool isSelected, bool isEnabled)
    {
        Color color = this.owner.GetLineColor();

        // Example: a rectangle at X=0, Y=0, 40 wide and 20 high gives left 7, right 32 and middle
        // 10.
        int left = rect.X + 7;
        int right = rect.Right - 8;
        int middle = rect.Y + rect.Height / 2;

        switch (this.GetBorderStyle())
        {
            // Two 1-pixel lines at middle-1 and middle+1 leave one empty row between them.
            case BorderLineStyle.Double:
                using (Pen pen = new Pen(color, 1))
                {
                    graphics.DrawLine(pen, left, middle - 1, right, middle - 1);
                    graphics.DrawLine(pen, left, middle + 1, right, middle + 1);
                }
                break;

            case BorderLineStyle.Hairline:
                using (Pen pen = new Pen(color, 1))
                {
                    pen.DashPattern = ᜂ;
                    graphics.DrawLine(pen, left, middle, right, middle);
                }
                break;

            case BorderLineStyle.Medium:
                // Medium and Thick lines end one pixel further right than the 1-pixel styles.
                using (Pen pen = new Pen(color, 2))
                      graphics.DrawLine(pen, left, middle, right + 1, middle);
                break;

            case BorderLineStyle.None:
                // None shows the word centred in the item instead of drawing a line.
                SpreadsheetUiHelpers.DrawCenteredText(graphics, FontStyle.Regular, rect, "None", isEnabled);
                break;

            case BorderLineStyle.Thick:
                using (Pen pen = new Pen(color, 3))
                      graphics.DrawLine(pen, left, middle, right + 1, middle);
                break;

            case BorderLineStyle.Thin:
                using (Pen pen = new Pen(color, 1))
                      graphics.DrawLine(pen, left, middle, right, middle);
                break;
        }
        // The frame is drawn last for every style, so it sits on top of the preview.
        this.DrawFrame(graphics, rect, isSelected, isEnabled);
    }
    #endregion Public Methods
    #endregion Methods

    #region Static Constructor

    static BorderStylePainter()
    {
        ᜂ = new float[] { 1, 1 };
    }
    #endregion Static Constructor
}
#endregion BorderStylePainter
