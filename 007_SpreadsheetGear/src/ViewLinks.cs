using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SpreadsheetGear;

/// <summary>
/// The links of a window's sheet under the pointer: cell hyperlinks, which a click follows, and
/// cell links to other windows.
/// </summary>
internal class ឮ
{
    private IWorkbookWindow window;
    private hb hyperlinks;
    private gy cellLinks;

    internal ឮ(IWorkbookWindow window)
    {
        this.window = window;
        hyperlinks = new hb(this);
        cellLinks = new gy(this);
    }

    internal hb czb() { return hyperlinks; }

    internal gy czc() { return cellLinks; }

    /// <summary>
    /// Links are looked for only on a worksheet.
    /// </summary>
    internal bool czd() { return window.ActiveWorksheet != null; }

    /// <summary>
    /// The test that decides whether the link tool takes a pointer position.
    /// </summary>
    internal hb ᜑ() { return hyperlinks; }

    /// <summary>
    /// The hyperlink of the cell at a window position, or null.
    /// </summary>
    internal IHyperlink HyperlinkAt(int x, int y)
    {
        IRange cell = CellAt(x, y);
        if (cell == null)
            return null;
        IHyperlinks links = cell.Hyperlinks;
        return links.Count > 0 ? links[0] : null;
    }

    internal IRange CellAt(int x, int y)
    {
        IWorksheet worksheet = window.ActiveWorksheet;
        if (worksheet == null)
            return null;
        double row, column;
        window.LocationToRange(x, y, out row, out column);
        if (row < 0 || column < 0)
            return null;
        return worksheet.Cells[(int)row, (int)column];
    }

    /// <summary>
    /// Follows a hyperlink: a place in the workbook is selected, any other address is opened by
    /// the system.
    /// </summary>
    internal void Follow(IHyperlink link)
    {
        if (!string.IsNullOrEmpty(link.SubAddress))
        {
            IRange target = window.ActiveSheet.EvaluateRange(link.SubAddress);
            if (target != null)
            {
                window.RangeSelection = target;
                return;
            }
        }
        if (!string.IsNullOrEmpty(link.Address))
            System.Diagnostics.Process.Start(link.Address);
    }

    /// <summary>
    /// The hyperlinks: a press on a hyperlink cell is remembered and the release over the same
    /// cell follows it.
    /// </summary>
    internal class hb
    {
        private ឮ owner;
        private IHyperlink pressed;

        internal hb(ឮ owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Whether the position is over a hyperlink cell.
        /// </summary>
        internal bool ᜀ(int x, int y)
        {
            return owner.HyperlinkAt(x, y) != null;
        }

        /// <summary>
        /// A press at the position: true when it lands on a hyperlink, which is then remembered.
        /// </summary>
        internal bool ᜁ(int x, int y)
        {
            pressed = owner.HyperlinkAt(x, y);
            return pressed != null;
        }

        /// <summary>
        /// A release at the position follows the remembered hyperlink when it is still under the
        /// pointer.
        /// </summary>
        internal void ᜂ(int x, int y)
        {
            if (pressed == null)
                return;
            IHyperlink link = pressed;
            pressed = null;
            if (object.ReferenceEquals(owner.HyperlinkAt(x, y), link))
                owner.Follow(link);
        }

        internal void ᜃ()
        {
            pressed = null;
        }
    }

    /// <summary>
    /// Cell links to other windows; a worksheet view holds none.
    /// </summary>
    internal class gy
    {
        private ឮ owner;

        internal gy(ឮ owner)
        {
            this.owner = owner;
        }

        internal bool ᜂ(int x, int y)
        {
            return false;
        }

        internal SheetWindowMap ᜁ(int x, int y)
        {
            return null;
        }
    }
}
