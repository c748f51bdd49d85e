/*
 * Paints a cell's text box through a shared GraphicsContext: PaintCell fills the box, optionally
 * clips one unit inside it, draws the text, restores the clip and then draws the border.
 * LayoutCellText measures the cell's text under its wrap, stacked, rotated and unbounded settings.
 * It writes the measured sizes, rotated extents and character and line counts back onto the cell,
 * and can change its alignment when text overflows. DrawCellText reads the cell's state to place a
 * bounding rectangle and choose a StringFormat. It applies a rotation transform when needed,
 * shortens the text with "..." when cell.ᝄ() is set, and draws. The renderer holds only the
 * context; all per-cell state lives on the cell object.
 */
using System;
using System.Drawing;
using SpreadsheetGear;
using Margins = System.Drawing.Printing.Margins;

class CellTextRenderer
{
    /// <summary>
    /// The single drawing target; the painter and Graphics accessors below are both reached through
    /// it.
    /// </summary>
    GraphicsContext context;

    internal CellTextRenderer(GraphicsContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// The order matters: fill first, then text, then the border last, so the border line is drawn
    /// over any text that reaches the edge.
    /// </summary>
    internal void PaintCell(CenterableCell cell, ChartItem fill, LineFormat border)
    {
        int left = cell.ᝠ();
        int top = cell.ᝡ();
        int right = cell.dab();
        int bottom = cell.czv();

        this.GetContext().FillSegment(fill, left, top, right, bottom);
        if (cell.ciu())
        {
            bool clip = cell.ciz();
            if (clip)
            {
                // The values passed are the box edges moved one unit inward, e.g. left 10 and
                // right 50 give 11 and 49, keeping text off the border pixels.
                CellBounds clipBounds = CellBounds.kba;

                clipBounds.ᜀ(left + 1);
                clipBounds.ᜁ(top + 1);
                clipBounds.ᜂ(right - 1);
                clipBounds.ᜃ(bottom - 1);

                this.GetContext().ClipRectangle(clipBounds);
            }

            this.DrawCellText(cell);

            // The restore runs only when a clip was pushed, so clip pushes and restores stay
            // balanced.
            if (clip)
            {
                this.GetContext().RestoreClipState();
            }
        }
        this.GetContext().DrawSegment(border, left, top, right, bottom);
    }

    internal void LayoutCellText(CenterableCell cell)
    {
        ElementKind xlPartType = cell.cfd();
        GdiPainter painter = this.GetPainter();
        FontInfo fontInfo = this.GetContext().CreateFontForShape(cell);
        System.Drawing.Font font = fontInfo.Font();
        double lineHeight = fontInfo.LineSpacing();
        String text = cell.ᝍ();
        bool wrapText = cell.cix();
        bool unbounded = cell.ᝂ();
        bool rotated = cell.cir();
        bool stacked = cell.civ();
        bool fillCell = cell.ᝅ();
        float orientation = cell.ᝋ();

        TextSize size = TextSize.kcd;

        int charsFitted, linesFilled;
        double maxWidth, maxHeight;
        // For unbounded text both limits are zero; the stacked branch below treats a zero height
        // as "fit every character".
        if (unbounded)
        {
            maxHeight = maxWidth = 0;
        }
        else
        {
            maxWidth = cell.ᜢ();
            maxHeight = cell.ᜡ();
        }

        if (wrapText)
        {
            // Stacked text puts one character per line. Example: maxHeight 50 and lineHeight 12
            // give fitLines 4; for "ABCDEF" linesFilled is min(4, 6) = 4 and charsFitted is also
            // 4.
            if (stacked)
            {
                int length = text.Length;
                int minLines = 1;
                int fitLines;
                if (maxHeight > 0)
                {
                    fitLines = (int)(maxHeight / lineHeight);
                }
                else
                {
                    fitLines = length;
                }
                linesFilled = Math.Min(fitLines, length);
                // The floor of one line holds even for empty text: min(fitLines, 0) = 0 is raised
                // to 1.
                linesFilled = Math.Max(linesFilled, minLines);
                charsFitted = linesFilled;
                size.ᜀ(painter.MeasureMaxCharWidth(text, linesFilled, font));
                size.ᜁ(lineHeight * linesFilled);
            }
            else
            {
                if (false == unbounded)
                {
                    // Both limits are passed by reference, so the rotation case may replace either
                    // one before the height floor is applied.
                    if (rotated && false == cell.ᝀ())
                    {
                        ColorIndexes.ᜁ(orientation, ref maxWidth, ref maxHeight);
                    }
                    // The height is raised to at least one and a half lines, e.g. lineHeight 12
                    // gives at least 18, so one line can be measured even in a very short cell.
                    maxHeight = Math.Max(lineHeight * 1.5, maxHeight);
                }
                StringFormat format = GdiPainter.LineLimitFormat;
                size = painter.MeasureStringBounded(text, font, maxWidth, maxHeight, format, out charsFitted, out linesFilled);
                // If nothing fits or either measured side is under 1, everything is zeroed.
                // Resetting text to "" also keeps the overflow test below false (0 < 0).
                if (linesFilled == 0 || charsFitted == 0 || size.ᜀ() < 1 || size.ᜁ() < 1)
                {
                    text = "";
                    linesFilled = charsFitted = 0;
                    size = TextSize.kcd;
                }
            }

            // Overflow is only checked for wrapped text. Single-line text falls back to left
            // alignment, while multi-line text calls cjj(false) instead. The final ᜑ call re-reads
            // ᝁ after those changes.
            if (charsFitted < text.Length)
            {
                cell.cjm(true);
                if (false == stacked && cell.ᝁ())
                {
                    if (linesFilled == 1)
                    {
                        cell.ᜀ(HAlign.Left);
                    }
                    else
                    {
                        cell.cjj(false);
                    }
                    cell.ᜑ(false == cell.ᝁ());
                }
            }
        }
        else
        {
            // Without wrapping, stacked text uses every character as its own line with no height
            // limit, e.g. "ABC" gives 3 lines and a height of 3 × lineHeight.
            if (stacked)
            {
                linesFilled = charsFitted = text.Length;
                size.ᜀ(painter.MeasureMaxCharWidth(text, linesFilled, font));
                size.ᜁ(lineHeight * linesFilled);
            }
            else
            {
                linesFilled = 1;
                charsFitted = text.Length;
                // This path copies cell.ᜢ()/ᜡ() and returns early, skipping the measurement,
                // rotation, count and margin writes below; cjg(false) still runs on both exits.
                if (fillCell)
                {
                    cell.ᜅ(cell.ᜢ());
                    cell.ᜄ(cell.ᜡ());
                    cell.cjg(false);
                    return;
                }

                // maxWidth is truncated to int for this call, and the measured height is then
                // overridden with one line's spacing.
                size = painter.MeasureStringSafe(text, font, (int)maxWidth, GdiPainter.NoClipFormat);
                size.ᜁ(lineHeight);
            }
        }

        bool emptyOrWrapped = size.ᜂ();
        double col, row;
        double rotatedWidth, rotatedHeight;
        // When size.ᜂ() reports true, all four extents are written as zero.
        if (emptyOrWrapped)
        {
            col = row = 0;
            rotatedWidth = rotatedHeight = 0;
        }
        else
        {
            // col and row keep the unrotated size; only the rotated copies go through
            // ScaleCoordinates.
            col = rotatedWidth = size.ᜀ();
            row = rotatedHeight = size.ᜁ();
            if (rotated)
            {
                painter.ScaleCoordinates(orientation, ref rotatedWidth, ref rotatedHeight);
            }
        }

        cell.ᜅ(col);
        cell.ᜄ(row);

        cell.ᜁ(rotatedWidth);
        cell.ᜀ(rotatedHeight);

        if (wrapText)
        {
            // Rotated extents are rounded up for wrapped text only, e.g. 20.2 becomes 21.
            cell.ᜈ(((int)(Math.Ceiling(rotatedWidth))));
            cell.ᜇ(((int)(Math.Ceiling(rotatedHeight))));
        }

        // A zero line spacing forces both counts to 0 rather than storing the measured counts.
        if (lineHeight > 0)
        {
            cell.ᜃ(charsFitted);
            cell.ᜄ(linesFilled);
        }
        else
        {
            cell.ᜄ(0);
            cell.ᜃ(0);
        }

        if (xlPartType == ElementKind.ᜏ)
        {
            // This part kind gets a negative top margin of 10, with the other three margins zero.
            cell.ᜀ(new Margins(0, 0, -10, 0));
        }

        cell.cjg(false);
    }

    internal void DrawCellText(CenterableCell cell)
    {
        GdiPainter painter = this.GetPainter();
        ElementKind xlPartType = cell.cfd();
        float left = cell.ᝠ();
        float top = cell.ᝡ();
        float width = cell.dab();
        float height = cell.czv();
        float right = cell.czz();
        float bottom = cell.czu();
        bool rotated = cell.cir();
        bool stacked = cell.civ();
        bool simpleFormat = cell.cit();
        float orientation = cell.ᝋ();

        StringFormat format;
        RectFModel bounds = RectFModel.kbf;
        bool useBounds;
        // In this branch the rectangle starts one unit right of and below the box's corner, keeps
        // the box's full width and height, and lets the StringFormat do the aligning.
        if (cell.ciy())
        {
            bounds.ᜀ(left + 1f);
            bounds.ᜁ(top + 1f);
            bounds.ᜂ(width);
            bounds.ᜃ(height);

            StringAlignment horizontal = GetHorizontalAlignment(cell);
            StringAlignment vertical = GetVerticalAlignment(cell);

            if (stacked)
            {
                horizontal = StringAlignment.Center;
            }
            else if (rotated && cell.ᝃ())
            {
                StringAlignment newHorizontal = vertical;
                StringAlignment newVertical = horizontal;

                if (orientation == 90)
                {
                    switch (horizontal)
                    {
                        case StringAlignment.Near:
                            newVertical = StringAlignment.Far;
                            break;
                        case StringAlignment.Far:
                            newVertical = StringAlignment.Near;
                            break;
                    }
                }
                else if (orientation == -90)
                {
                    switch (vertical)
                    {
                        case StringAlignment.Near:
                            newHorizontal = StringAlignment.Far;
                            break;
                        case StringAlignment.Far:
                            newHorizontal = StringAlignment.Near;
                            break;
                    }
                }
                else
                {
                    newVertical = newHorizontal = StringAlignment.Center;
                }

                horizontal = newHorizontal;
                vertical = newVertical;
            }

            StringFormatFlags flags = GetFormatFlags(cell);
            StringTrimming trimming = StringTrimming.None;

            format = this.GetContext().CreateStringFormat(horizontal, vertical, flags, trimming);

            useBounds = true;
        }
        else
        {
            // Here the rectangle is sized to the stored text extents and placed by hand. For
            // example, centring with left 10, width 100 and textWidth 40 gives x = 10 + 1 + 30 =
            // 41.
            cell.ᜀ(this.GetContext());
            float textWidth = (float)cell.ᜢ();
            float textHeight = (float)cell.ᜡ();
            switch (cell.ᜰ())
            {
                case HAlign.Center:
                case HAlign.CenterAcrossSelection:
                case HAlign.Distributed:
                    // When cjp() is true, the text is centred on cell.ᜠ() rather than inside the
                    // box.
                    bounds.ᜀ(cell.cjp() ? (cell.ᜠ() - textWidth / 2 + 1) : (left + 1 + (width - textWidth) / 2f));
                    break;
                case HAlign.Right:
                    bounds.ᜀ(right - textWidth);
                    break;
                default:
                    bounds.ᜀ(left + 1f);
                    break;
            }

            switch (cell.cjr())
            {
                case VAlign.Top:
                case VAlign.Justify:
                    bounds.ᜁ(top);
                    break;
                case VAlign.Center:
                case VAlign.Distributed:
                    bounds.ᜁ(top + 1 + (height - textHeight) / 2f);
                    break;
                default:
                    bounds.ᜁ(bottom - textHeight);
                    break;
            }

            bounds.ᜂ(textWidth);
            bounds.ᜃ(textHeight);

            if (stacked)
            {
                StringAlignment horizAlignment = StringAlignment.Center;
                StringAlignment vertAlignment = GetVerticalAlignment(cell);
                StringFormatFlags flags = StringFormatFlags.NoClip;
                StringTrimming trimming = StringTrimming.None;
                format = this.GetContext().CreateStringFormat(horizAlignment, vertAlignment, flags, trimming);

                useBounds = true;
            }
            else
            {
                StringAlignment horizAlignment = GetHorizontalAlignment(cell);
                // Near-aligned or simple text can use the shared no-clip format and be drawn at a
                // point, but rotated text still needs the rectangle form.
                if (simpleFormat || (horizAlignment == StringAlignment.Near))
                {
                    format = GdiPainter.NoClipFormat;
                    useBounds = rotated;
                }
                else
                {
                    StringAlignment vertAlignment = StringAlignment.Near;
                    // MeasureTrailingSpaces makes trailing blanks count when GDI+ centres or
                    // right-aligns the line.
                    StringFormatFlags flags = GetFormatFlags(cell) | StringFormatFlags.MeasureTrailingSpaces;
                    StringTrimming trimming = StringTrimming.None;
                    format = this.GetContext().CreateStringFormat(horizAlignment, vertAlignment, flags, trimming);

                    useBounds = true;
                }
            }
        }

        // The transform pushed here is popped at the end of the method. The rectangle is
        // re-centred on the rotated extents, e.g. x 0, width 100 and rotated width 20 give x 40.
        if (rotated)
        {
            cell.ᜀ(this.GetContext());

            ShapeData layout = this.GetContext().CreateLayoutFor(orientation, bounds);
            this.GetContext().ApplyTransform(layout);

            float boundsX = bounds.ᜀ();
            float boundsY = bounds.ᜁ();
            float boundsWidth = bounds.ᜂ();
            float boundsHeight = bounds.ᜃ();

            float rotatedWidth = (float)cell.ᝏ();
            float rotatedHeight = (float)cell.ᝎ();

            bounds.ᜀ(boundsX + (boundsWidth - rotatedWidth) / 2f);
            bounds.ᜁ(boundsY + (boundsHeight - rotatedHeight) / 2f);

            bounds.ᜂ(rotatedWidth);
            bounds.ᜃ(rotatedHeight);
        }

        FontInfo fontInfo = this.GetContext().CreateFontForShape(cell);

        Font font = fontInfo.Font();
        ChartItem color = this.GetContext().CreateSolidFill(cell.ᜧ());

        // When ᝫ() is set, two groups of part kinds take a role brush instead of the cell's solid
        // colour; all other kinds keep the cell colour.
        if (cell.ᝫ())
        {
            switch (xlPartType)
            {
                case ElementKind.ᜍ:
                case ElementKind.Title:
                    color = this.GetContext().GetRoleBrush(ValueKind.Option7);
                    break;
                case ElementKind.ᜏ:
                    color = this.GetContext().GetRoleBrush(ValueKind.Option16);
                    break;
            }
        }

        string s = cell.ᝊ();

        if (stacked)
        {
            // When truncation follows, stacked lines are limited to cell.ᜥ() characters; otherwise
            // the whole string is passed.
            int maxLength = cell.ᝄ() ? cell.ᜥ() : s.Length;
            s = painter.WrapLines(s, maxLength, false);
        }

        // The kept length depends on the layout. Stacked text drops one character. With ᝁ() the
        // length is cell.ᜥ() and the rectangle grows by the ellipsis width so the dots are not
        // cut. Otherwise it is cell.ᜥ() − 4, e.g. 10 keeps 6 characters and gives 9 with "...".
        if (cell.ᝄ())
        {
            int length;
            if (stacked)
            {
                length = s.Length - 1;
            }
            else if (cell.ᝁ())
            {
                length = cell.ᜥ();
                bounds.ᜂ(bounds.ᜂ() + fontInfo.GetEllipsisWidth(this.GetContext()));
            }
            else
            {
                length = cell.ᜥ() - 4;
            }

            // Clamping stops a small ᜥ() from making the length negative.
            length = Math.Max(0, length);

            const int suffix_length = 3; //  "..."
            int length_total = length + suffix_length;
            CharBuffer builder = new CharBuffer(length_total);
            builder.ᜁ(s, 0, length);
            builder.ifs();
            builder.ᜀ('.', suffix_length);
            s = builder.ToString();
        }

        // Rectangle drawing honours the format's alignment; the point form draws from the
        // rectangle's top-left corner.
        if (useBounds)
        {
            this.GetContext().DrawTextRect(s, font, color, ShapeGeometry.ToRectangleF(bounds), format);
        }
        else
        {
            this.GetContext().DrawTextAt(s, font, color, bounds.ᜀ(), bounds.ᜁ(), format);
        }

        if (rotated)
        {
            this.GetContext().PopTransform();
        }
    }

    private GraphicsContext GetContext()
    {
        return this.context;
    }

    private GdiPainter GetPainter()
    {
        return this.GetContext().BaseRendererAccess;
    }

    private System.Drawing.Graphics GetGraphics()
    {
        return this.GetContext().Graphics;
    }

    /// <summary>
    /// Centre, centre-across-selection and distributed all map to Center, Right maps to Far, and
    /// every other value maps to Near.
    /// </summary>
    private static StringAlignment GetHorizontalAlignment(CenterableCell cell)
    {
        StringAlignment alignment;
        switch (cell.ᜰ())
        {
            case HAlign.Center:
            case HAlign.CenterAcrossSelection:
            case HAlign.Distributed:
                alignment = StringAlignment.Center;
                break;
            case HAlign.Right:
                alignment = StringAlignment.Far;
                break;
            default:
                alignment = StringAlignment.Near;
                break;
        }

        return alignment;
    }

    /// <summary>
    /// Unlisted vertical values, including Bottom, map to Far, which matches the bottom-anchored
    /// placement used in DrawCellText.
    /// </summary>
    private static StringAlignment GetVerticalAlignment(CenterableCell cell)
    {
        StringAlignment alignment;
        switch (cell.cjr())
        {
            case VAlign.Center:
            case VAlign.Distributed:
                alignment = StringAlignment.Center;
                break;
            case VAlign.Top:
            case VAlign.Justify:
                alignment = StringAlignment.Near;
                break;
            default:
                alignment = StringAlignment.Far;
                break;
        }

        return alignment;
    }

    /// <summary>
    /// The flags replace rather than combine: NoClip alone when ᝅ() is true, otherwise NoWrap
    /// alone, with NoClip dropped.
    /// </summary>
    private static StringFormatFlags GetFormatFlags(CenterableCell cell)
    {
        StringFormatFlags flags = StringFormatFlags.NoClip;

        if (false == cell.ᝅ())
        {
            flags = StringFormatFlags.NoWrap;
        }

        return flags;
    }
}
