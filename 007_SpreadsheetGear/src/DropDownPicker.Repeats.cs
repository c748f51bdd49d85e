using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A palette entry whose meaning (automatic, none or a plain colour) is decided by ColorPalette,
/// not by the fill colour stored here.
/// </summary>
internal class ColorItem : PickerItemBase
{
    private Color fillColor = Color.Empty;

    internal ColorItem(int id) : base(id)
    {
    }

    internal Color FillColor
    {
        get { return fillColor; }
        set { fillColor = value; }
    }

    internal int Index => ColorPalette.GetIndex(this);

    internal override string Label => ColorPalette.GetLabel(this);

    internal override bool IsSelectable
    {
        get { return false; }
    }

    /// <summary>
    /// The drop-down control calls this with paintSelection true when it draws its current choice,
    /// so "Automatic" and "None" show as words there. In the list they get the compact forms: a
    /// bold "A", or a red diagonal on a window background.
    /// </summary>
    internal override void DrawItem(Graphics g, Rectangle r, bool paintSelection, bool paintFocus)
    {
        if (ColorPalette.IsAutomatic(this))
        {
            if (paintSelection)
            {
                SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Regular, r, "Automatic", paintFocus);
            }
            else
            {
                g.FillRectangle(SystemBrushes.Window, r);
                SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Bold, r, "A", paintFocus);
            }
        }
        else if (ColorPalette.IsNone(this))
        {
            if (paintSelection)
            {
                SpreadsheetUiHelpers.DrawCenteredText(g, FontStyle.Regular, r, "None", paintFocus);
            }
            else
            {
                g.FillRectangle(SystemBrushes.Window, r);
                using (Pen pen = new Pen(Color.Red, 2)) g.DrawLine(pen, r.X, r.Bottom - 1, r.Right - 1, r.Top);
            }
        }
        else
        {
            using (SolidBrush brush = new SolidBrush(FillColor)) g.FillRectangle(brush, r);
            DrawSelection(g, r, paintSelection, paintFocus);
        }
    }
}
