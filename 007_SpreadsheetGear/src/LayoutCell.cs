/*
 * Lays out the displayed text of one spreadsheet cell. LayoutCell keeps its position and a set of
 * bit flags. ApplyCellFormat turns the range format and value type into alignment, orientation and
 * break settings. RenderContent then builds the display string, measures it with ApplySize, and
 * pads, shortens or replaces it until it fits. IsChangedFrom runs both steps again on a scratch
 * cell and compares the results. The nested LayoutCellList shifts or recycles cells when columns
 * move, and its Render method decides for each cell whether to apply defaults, trim border ranges
 * or add it to the pane's items.
 */
using System;
using FontStyle = System.Drawing.FontStyle;

internal partial class LayoutCell : CenterableCell {
    private int firstRow;
    private int row;
    private int firstColumn;
    private int column;
    /// <summary>
    /// All boolean layout state is packed into this one value. Each Is/Set pair below reads or
    /// writes a single bit, and CopyFrom and Reset move or clear the whole set at once.
    /// </summary>
    private ObjectFlags flags;
    /// <summary>
    /// New cells start as CellText. ApplyAction only treats shrink-to-fit specially for this kind.
    /// </summary>
    private ElementKind kind = ElementKind.CellText;

    internal int FirstColumn() {
        return this.firstColumn;
    }
    internal int Column() {
        return this.column;
    }
    internal bool IsClipped() {
        return (this.flags & ObjectFlags.Flag1) != ObjectFlags.None;
    }
    internal void SetClipped(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag1;
        } else {
            this.flags &= ~ObjectFlags.Flag1;
        }
    }
    internal bool IsHidden() {
        return (this.flags & ObjectFlags.Flag0) != ObjectFlags.None;
    }
    internal void SetHidden(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag0;
        } else {
            this.flags &= ~ObjectFlags.Flag0;
        }
    }
    internal ObjectFlags GetFlags() {
        return this.flags;
    }
    /// <summary>
    /// The Wrapped bit is set by ApplyCellFormat from the value's HasFormula, not from the range's
    /// WrapText. IsChangedFrom reads it as "this cell holds a formula".
    /// </summary>
    internal bool IsWrapped() {
        return (this.flags & ObjectFlags.Flag11) != ObjectFlags.None;
    }
    internal void SetWrapped(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag11;
        } else {
            this.flags &= ~ObjectFlags.Flag11;
        }
    }
    internal bool IsShrinkToFit() {
        return (this.flags & ObjectFlags.Flag13) != ObjectFlags.None;
    }
    internal void SetShrinkToFit(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag13;
        } else {
            this.flags &= ~ObjectFlags.Flag13;
        }
    }
    internal bool IsFilled() {
        return (this.flags & ObjectFlags.Flag12) != ObjectFlags.None;
    }
    internal void SetFilled(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag12;
        } else {
            this.flags &= ~ObjectFlags.Flag12;
        }
    }
    internal bool IsIndented() {
        return (this.flags & ObjectFlags.Flag9) != ObjectFlags.None;
    }
    internal void SetIndented(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag9;
        } else {
            this.flags &= ~ObjectFlags.Flag9;
        }
    }
    /// <summary>
    /// The Formula bit is never set by ApplyCellFormat. Render relies on it to pick which cells may
    /// be added to the pane's items.
    /// </summary>
    internal bool IsFormula() {
        return (this.flags & ObjectFlags.Flag6) != ObjectFlags.None;
    }
    internal void SetFormula(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag6;
        } else {
            this.flags &= ~ObjectFlags.Flag6;
        }
    }
    internal bool IsRightAligned() {
        return (this.flags & ObjectFlags.Flag8) != ObjectFlags.None;
    }
    internal void SetRightAligned(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag8;
        } else {
            this.flags &= ~ObjectFlags.Flag8;
        }
    }
    /// <summary>
    /// Top and Bottom are written at the end of ApplyCellFormat from its addBy and
    /// centerAcrossSelection results. This is therefore true when either of those results was set.
    /// </summary>
    internal bool IsAligned() {
        return this.IsTop() || this.IsBottom();
    }
    internal bool IsTop() {
        return (this.flags & ObjectFlags.Flag4) != ObjectFlags.None;
    }
    internal void SetTop(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag4;
        } else {
            this.flags &= ~ObjectFlags.Flag4;
        }
    }
    internal bool IsBottom() {
        return (this.flags & ObjectFlags.Flag5) != ObjectFlags.None;
    }
    internal void SetBottom(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag5;
        } else {
            this.flags &= ~ObjectFlags.Flag5;
        }
    }
    internal bool IsCentered() {
        return (this.flags & ObjectFlags.Flag7) != ObjectFlags.None;
    }
    internal void SetCentered(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag7;
        } else {
            this.flags &= ~ObjectFlags.Flag7;
        }
    }
    /// <summary>
    /// ApplyCellFormat sets the Rotated bit when the value type is Text. RenderContent reads it to
    /// decide whether to keep line breaks and whether to fall back to "#" on failure.
    /// </summary>
    internal bool IsRotated() {
        return (this.flags & ObjectFlags.Flag10) != ObjectFlags.None;
    }
    internal void SetRotated(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag10;
        } else {
            this.flags &= ~ObjectFlags.Flag10;
        }
    }
    /// <summary>
    /// Render checks this before the Formula bit, so a bordered cell is only handled on the border
    /// path.
    /// </summary>
    internal bool HasBorder() {
        return this.IsBorderTop() || this.IsBorderLeft();
    }
    internal bool IsBorderTop() {
        return (this.flags & ObjectFlags.Flag3) != ObjectFlags.None;
    }
    internal void SetBorderTop(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag3;
        } else {
            this.flags &= ~ObjectFlags.Flag3;
        }
    }
    internal bool IsBorderLeft() {
        return (this.flags & ObjectFlags.Flag2) != ObjectFlags.None;
    }
    internal void SetBorderLeft(bool A_0) {
        if (A_0) {
            this.flags |= ObjectFlags.Flag2;
        } else {
            this.flags &= ~ObjectFlags.Flag2;
        }
    }
    internal int FirstRow() {
        return this.firstRow;
    }
    internal int Row() {
        return this.row;
    }
    internal override ElementKind GetKind() {
        return this.kind;
    }
    /// <summary>
    /// A_0 must be a LayoutCell; otherwise source is null and the first field read throws. The kind
    /// field is not copied, so this cell keeps its own kind.
    /// </summary>
    internal override void CopyFrom(UIElement A_0) {
        base.CopyFrom(A_0);
        LayoutCell source = A_0 as LayoutCell;
        this.firstRow = source.firstRow;
        this.firstColumn = source.firstColumn;
        this.row = source.row;
        this.column = source.column;
        this.flags = source.flags;
    }
    /// <summary>
    /// Returns true only for a cell flagged by IsWrapped whose current value has a formula. For
    /// such a cell it sets up the context's scratch cell with the same cell, the same first cell
    /// and the values from ᝠ, ᝡ, dab and czv. It then runs ApplyCellFormat and RenderContent on the
    /// scratch cell and compares the outcome with this cell's stored ᜍ state.
    /// </summary>
    internal bool IsChangedFrom(LayoutContext A_0) {
        bool result;
        if (!this.IsWrapped()) {
            result = false;
        } else {
            SpreadsheetGear.Advanced.Cells.IValue value = A_0.kmc()[this.Row(), this.Column()];
            if (value == null || !value.HasFormula) {
                result = false;
            } else {
                SpreadsheetGear.IRange cell = A_0.ᜁ()[this.Row(), this.Column()];
                LayoutCell other = A_0.ᜡ();
                other.SetFirstCell(this.FirstRow(), this.FirstColumn());
                other.SetCell(this.Row(), this.Column());
                other.czs(this.ᝠ(), this.ᝡ(), this.dab(), this.czv());
                other.ApplyCellFormat(A_0, cell, value);
                other.RenderContent(A_0, cell);
                // When both sides carry fill entries, the padded output depends on the width, so
                // the ᝍ() strings are compared. Otherwise the whole ᜍ state is compared with
                // IsSameAs.
                if (this.ᜍ.GetFillCount() > 0 && other.ᜍ.GetFillCount() > 0) {
                    result = !string.Equals(this.ᝍ(), other.ᝍ());
                } else {
                    result = !this.ᜍ.IsSameAs(ref other.ᜍ);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Shrink-to-fit is saved before the flags are cleared and restored after. It is the only flag
    /// that survives a reset, while positions go back to zero.
    /// </summary>
    internal override void Reset() {
        base.Reset();
        this.firstRow = (this.firstColumn = (this.row = (this.column = 0)));
        bool flag = this.IsShrinkToFit();
        this.flags = ObjectFlags.None;
        this.SetShrinkToFit(flag);
    }
    /// <summary>
    /// Derives horizontal and vertical alignment, orientation and break settings from the range
    /// format A_1 and the value A_2. In the ᜉ() mode, where RenderContent shows formula text,
    /// non-text values and formulas get plain left/bottom layout with no rotation. Otherwise
    /// General alignment is resolved from the value type and orientation. Fill and
    /// CenterAcrossSelection force orientation 0, and Justify and Distributed force breaks.
    /// </summary>
    internal void ApplyCellFormat(LayoutContext A_0, SpreadsheetGear.IRange A_1, SpreadsheetGear.Advanced.Cells.IValue A_2) {
        SpreadsheetGear.Advanced.Cells.ValueType type = A_2.Type;
        bool flag = type == SpreadsheetGear.Advanced.Cells.ValueType.Text;
        bool hasFormula = A_2.HasFormula;
        bool flag2 = A_0.ᜉ();
        bool wrap;
        bool enforceBreaks;
        bool alreadyTruncated;
        int orientation;
        SpreadsheetGear.HAlign hAlign;
        SpreadsheetGear.VAlign vAlign;
        if (flag2 && (!flag || hasFormula)) {
            wrap = false;
            enforceBreaks = (alreadyTruncated = false);
            orientation = 0;
            hAlign = SpreadsheetGear.HAlign.Left;
            vAlign = SpreadsheetGear.VAlign.Bottom;
        } else {
            // The local wrap flag ends up in the Filled bit and tells RenderContent to look for
            // cell runs. It is set only for text that is not a formula.
            wrap = (flag && !hasFormula);
            enforceBreaks = (flag && A_1.WrapText);
            alreadyTruncated = true;
            orientation = A_1.Orientation;
            hAlign = A_1.HorizontalAlignment;
            vAlign = A_1.VerticalAlignment;
            switch (hAlign) {
            // Example: a number at orientation 0 becomes Right, text becomes Left, and a Logical
            // or Error value becomes Center. Other angles go Left when positive and Right when
            // negative.
            case SpreadsheetGear.HAlign.General:
                if (type == SpreadsheetGear.Advanced.Cells.ValueType.Logical || type == SpreadsheetGear.Advanced.Cells.ValueType.Error) {
                    hAlign = SpreadsheetGear.HAlign.Center;
                } else {
                    switch (orientation) {
                    case -90:
                        hAlign = SpreadsheetGear.HAlign.Left;
                        break;
                    case 0:
                        if (flag || ((Worksheet2.RangeImpl)A_1).ᜑ().ᜅ() == 49) {
                            hAlign = SpreadsheetGear.HAlign.Left;
                        } else {
                            hAlign = SpreadsheetGear.HAlign.Right;
                        }
                        break;
                    case 90:
                        hAlign = SpreadsheetGear.HAlign.Right;
                        break;
                    case 255:
                        hAlign = SpreadsheetGear.HAlign.Center;
                        break;
                    default:
                        hAlign = ((orientation > 0) ? SpreadsheetGear.HAlign.Left : SpreadsheetGear.HAlign.Right);
                        break;
                    }
                }
                break;
            case SpreadsheetGear.HAlign.CenterAcrossSelection:
                orientation = 0;
                break;
            case SpreadsheetGear.HAlign.Fill:
                wrap = false;
                enforceBreaks = (alreadyTruncated = false);
                orientation = 0;
                break;
            case SpreadsheetGear.HAlign.Justify:
            case SpreadsheetGear.HAlign.Distributed:
                enforceBreaks = true;
                break;
            }
        }
        // Orientation 255 cancels both break settings, whatever the alignment chose.
        if (orientation == 255) {
            enforceBreaks = (alreadyTruncated = false);
        }
        bool addBy = false;
        bool centerAcrossSelection = false;
        if (!flag2) {
            if (!enforceBreaks) {
                // For text, this is true at angles strictly between -90 and 90, for example 45.
                // For other values it also needs a nonzero angle, so a number at 0 gives false.
                // Breaks turn it off.
                centerAcrossSelection = ((flag ? (orientation == 0 || (orientation > -90 && orientation < 90)) : (orientation != 0 && orientation > -90 && orientation < 90)));
            }
            bool isCentered = this.IsCentered();
            bool isRightAligned = this.IsRightAligned();
            switch (hAlign) {
            case SpreadsheetGear.HAlign.Left:
                if (isRightAligned) {
                    centerAcrossSelection = false;
                }
                break;
            case SpreadsheetGear.HAlign.Right:
                if (isCentered) {
                    centerAcrossSelection = false;
                }
                break;
            case SpreadsheetGear.HAlign.Fill:
                if (isRightAligned) {
                    centerAcrossSelection = false;
                } else {
                    addBy = true;
                }
                break;
            case SpreadsheetGear.HAlign.CenterAcrossSelection:
                addBy = true;
                break;
            }
            // Both results are cleared when the cell already has the Centered or RightAligned bit
            // and is either indented at orientation 0 or reported by A_0.ᜁ for its row and column.
            if ((isCentered || isRightAligned) && (addBy || centerAcrossSelection) && ((this.IsIndented() && orientation == 0) || A_0.ᜁ(this.Row(), this.Column()))) {
                centerAcrossSelection = (addBy = false);
            }
        }
        this.ᜀ(hAlign);
        this.ᜀ(vAlign);
        this.ᜅ(orientation);
        // The results are stored in bits whose names do not match the locals: hasFormula goes to
        // Wrapped, addBy to Top, centerAcrossSelection to Bottom, wrap to Filled, and the
        // text-type flag to Rotated.
        this.SetWrapped(hasFormula);
        this.cjk(false);
        this.SetTop(addBy);
        this.SetBottom(centerAcrossSelection);
        this.SetFilled(wrap);
        this.SetRotated(flag);
        this.SetTextLayout(enforceBreaks, alreadyTruncated);
    }
    /// <summary>
    /// A_0 is passed to cjn, ᜐ and cjl, and A_1 only to cjo. RenderContent calls this with (true,
    /// true) to switch a wrapping cell back to break handling.
    /// </summary>
    internal void SetTextLayout(bool A_0, bool A_1) {
        this.cjn(A_0);
        this.ᜐ(A_0);
        this.cjl(A_0);
        this.cjo(A_1);
    }
    /// <summary>
    /// In the ᜉ() mode this shows the formula text, unless the formula is hidden and the sheet
    /// protects its contents. Otherwise ᜍ renders the value, and the text is sized against the
    /// widths dab() or czv(). If rendering succeeds it may be padded with fill characters,
    /// re-rendered as a shorter number, filled for Fill alignment, or replaced with "#".
    /// </summary>
    internal void RenderContent(LayoutContext A_0, SpreadsheetGear.IRange A_1) {
        A_0.ᜃ();
        Worksheet2 sheet = A_0.kme();
        this.ᜁ(A_1.Font);
        if (A_0.ᜉ()) {
            if (!A_1.FormulaHidden || !sheet.ProtectContents) {
                this.SetDisplayText(A_1.Formula, false);
            }
            this.ApplySize(A_0);
        } else {
            bool flag = this.cir();
            bool flag2 = this.civ();
            // flag3 selects the measurement axis for every fitting loop below: ᜡ() against czv()
            // when set, ᜢ() against dab() or the wider limit otherwise.
            bool flag3 = flag || flag2;
            bool flag4 = this.IsRotated();
            bool flag5 = this.ᜍ.RenderCell(sheet, this.Row(), this.Column(), A_0.ᜊ(), flag2);
            if (flag5) {
                if (this.IsFilled()) {
                    CharBuffer.NumberSection[] array;
                    // If the Filled bit is set and there are cell runs, the runs are applied to
                    // Output2. When ᜫ() is then above 1, sizing finishes here and the font and
                    // color steps are skipped.
                    ColorIndexes.GetCellRuns(sheet, this.Row(), this.Column(), out array);
                    if (array != null && array.Length != 0) {
                        this.ᜀ(ref this.ᜍ.Output2, array);
                        if (this.ᜫ() > 1) {
                            this.ApplySize(A_0);
                            return;
                        }
                    }
                }
                SpreadsheetGear.Color rowColor = this.ᜧ();
                if (this.ᜍ.HasColor()) {
                    rowColor = this.ᜍ.Color();
                }
                FontStyle fontStyle = this.ᜯ();
                // System.Drawing.FontStyle has Bold=1, Italic=2, Underline=4 and Strikeout=8, so
                // the mask 11 keeps bold, italic and strikeout. Underline is passed separately as
                // an UnderlineStyle.
                FontSpec.FontFlags style = (FontSpec.FontFlags)((int)fontStyle & 11);
                SpreadsheetGear.UnderlineStyle underlineStyle = ((fontStyle & FontStyle.Underline) == (FontStyle)0) ? SpreadsheetGear.UnderlineStyle.None : SpreadsheetGear.UnderlineStyle.Single;
                bool flag6 = false;
                sheet.ᜀ(this.Row(), this.Column(), ref style, ref underlineStyle, ref rowColor, ref flag6);
                if (flag6) {
                    A_0.ᜀ(true);
                }
                // The three masked bits are replaced by what sheet.ᜀ returned. Example: with
                // Bold|Underline (5) and a returned Italic (2), 5 & ~11 is 4, and OR 2 gives 6.
                // Underline is then kept or removed from underlineStyle.
                fontStyle = (FontStyle)(((int)fontStyle & ~11) | ((int)style & 11));
                if (underlineStyle == SpreadsheetGear.UnderlineStyle.Single) {
                    fontStyle |= FontStyle.Underline;
                } else {
                    fontStyle &= ~FontStyle.Underline;
                }
                this.ᜀ(fontStyle);
                this.ᜀ(rowColor);
                string text = this.ᜍ.Output().ToString();
                // When this is true, SetDisplayText strips the newlines. That happens for text
                // containing "\n" only when it is neither rotated nor in ᝅ() mode.
                bool enforceBreaks = !flag4 && !this.ᝅ() && text.Contains("\n");
                this.SetDisplayText(text, enforceBreaks);
                if (this.ᜍ.GetFillCount() > 0) {
                    this.cjo(false);
                }
                this.ApplySize(A_0);
                int num = 0;
                bool flag7 = this.ᜰ() == SpreadsheetGear.HAlign.Fill;
                if (this.ᜍ.GetFillCount() > 0) {
                    // If the text is already wider than dab() before any padding, the output
                    // becomes a single "#" with one fill entry. The padding loop then works on
                    // that.
                    if (this.ᜢ() > this.dab()) {
                        this.ᜁ(0.0);
                        this.ᜍ.Clear();
                        text = "#";
                        this.ᜍ.SetOutput(new CharBuffer(text));
                        this.ᜍ.AddFill(1, this.ᜍ.Output().ᜄ(0));
                        this.SetDisplayText(text, enforceBreaks);
                        this.ApplySize(A_0);
                    }
                    int digitCount = this.ᜍ.GetFillCount();
                    int num2 = 0;
                    double num3 = this.dab();
                    // For a hidden cell with Fill alignment, the limit is the width A_0.ᜁ reports
                    // for the column rather than dab().
                    if ((this.IsHidden() & flag7)) {
                        num3 = A_0.ᜁ(this.Column());
                    }
                    double num4 = this.ᝏ();
                    double num5 = this.ᝎ();
                    double[] array2 = null;
                    int num6 = 0;
                    // Inserts one padding character at position num2 per pass and measures again.
                    // It stops once the text is past the limit, or when the measured ᝎ() or ᝏ()
                    // did not grow, which also ends the loop if a pad adds no width.
                    for (;;) {
                        if (flag3) {
                            if (this.ᜡ() > this.czv()) {
                                break;
                            }
                        } else if (this.ᜢ() > num3) {
                            break;
                        }
                        this.ᜍ.InsertPadding(ref num2, 1);
                        if (num == 0 && !flag3) {
                            // The growth table is only used on the ᜢ() axis. Since flag2 implies
                            // flag3, each value recorded here passed the growth check at 430 and
                            // is positive, so the prediction loop below always ends.
                            array2 = new double[digitCount];
                        }
                        num++;
                        text = this.ᜍ.Output().ToString();
                        this.SetDisplayText(text, enforceBreaks);
                        this.ApplySize(A_0);
                        if ((flag2 && this.ᝎ() <= num5) || (!flag2 && this.ᝏ() <= num4)) {
                            break;
                        }
                        if (array2 != null) {
                            array2[num6] = this.ᝏ() - num4;
                            if (++num6 == array2.Length) {
                                // After digitCount single steps, the remaining pads are predicted
                                // without measuring by cycling through the recorded growths until
                                // the next one would reach the limit. This adds one to num per
                                // predicted pad.
                                double num7 = this.ᜢ();
                                int num8 = 0;
                                int num9 = num;
                                for (;;) {
                                    double num10 = array2[num8];
                                    if (num7 + num10 >= num3) {
                                        break;
                                    }
                                    num++;
                                    num7 += num10;
                                    num8++;
                                    if (num8 == num6) {
                                        num8 = 0;
                                    }
                                }
                                // Predicted pads are spread over the fill positions, with earlier
                                // ones taking the remainder. Example: 7 pads over 3 positions
                                // gives quotient 2 and remainder 1, so inserts of 3, 2 and 2.
                                int num11 = (num - num9) / digitCount;
                                int num12 = (num - num9) % digitCount;
                                while (num9 < num) {
                                    int num14 = num11;
                                    if (num12 != 0) {
                                        num14++;
                                        num12--;
                                    }
                                    this.ᜍ.InsertPadding(ref num2, num14);
                                    num9 += num14;
                                }
                                array2 = null;
                                if (num9 != num) {
                                    text = this.ᜍ.Output().ToString();
                                    this.SetDisplayText(text, enforceBreaks);
                                    this.ApplySize(A_0);
                                }
                            }
                        }
                        num4 = this.ᝏ();
                        num5 = this.ᝎ();
                    }
                    // Padding can overshoot, and on the ᜡ() axis it can also meet czv() exactly.
                    // Pads are removed one at a time until the text fits again.
                    while (num != 0 && (flag3 ? (this.ᜡ() >= this.czv()) : (this.ᜢ() > num3))) {
                        this.ᜍ.RemoveChar(ref num2);
                        num--;
                        text = this.ᜍ.Output().ToString();
                        this.SetDisplayText(text, enforceBreaks);
                        this.ApplySize(A_0);
                    }
                }
                // With no padding added, the number is re-rendered in shorter forms until it fits
                // or RenderNumber reports it cannot. A false result then leads to the "#" fill
                // below.
                if (num == 0) {
                    while (flag3 ? (this.ᜡ() > this.czv()) : (this.ᜢ() > (double)this.dab())) {
                        flag5 = this.ᜍ.RenderNumber(sheet, this.Row(), this.Column(), flag2);
                        if (!flag5) {
                            break;
                        }
                        text = this.ᜍ.Output().ToString();
                        this.SetDisplayText(text, enforceBreaks);
                        this.ApplySize(A_0);
                    }
                }
                // For Fill alignment, a pending break is flushed when ᝌ() is nonzero, then ᝍ() is
                // repeated across the width.
                if (flag5 && this.ciu()) {
                    if (flag7) {
                        if (this.ᝌ() != 0) {
                            this.ᜍ.FlushBreak();
                            text = this.ᜍ.Output().ToString();
                            this.SetDisplayText(text, enforceBreaks);
                        }
                        this.FillWithText(A_0, this.ᝍ(), flag3, flag2);
                    } else if (enforceBreaks && this.ᝆ() && A_1.WrapText) {
                        this.SetTextLayout(true, true);
                        this.SetDisplayText(text, false);
                    }
                }
            }
            // Failed rendering of a value that ApplyCellFormat did not mark as text fills the cell
            // with "#". The cell is centered horizontally, and also vertically on the flag2 axis.
            if (!flag5 && !flag4) {
                this.ᜀ(SpreadsheetGear.HAlign.Center);
                if (flag2) {
                    this.ᜀ(SpreadsheetGear.VAlign.Center);
                }
                this.FillWithText(A_0, "#", flag3, flag2);
            }
        }
    }
    /// <summary>
    /// When cjh() holds, stores dimensions through ᜁ and ᜀ. In ᝅ() mode, cir() without cis() uses
    /// the smaller of dab() and czv() for both. Otherwise a single value is stored: czv() divided
    /// by the sine of the angle AngleHelper.ᜃ gives for |ᝉ()|, or A_0.ᜏ(). Example: an angle of
    /// about 0.5236 radians (sine 0.5) with czv 20 gives 40.
    /// </summary>
    internal void ApplySize(LayoutContext A_0) {
        if (this.cjh()) {
            if (this.ᝅ()) {
                double num;
                double num2;
                if (this.cir()) {
                    if (this.cis()) {
                        num = this.czv();
                        num2 = this.dab();
                    } else {
                        num = (num2 = Math.Min(this.dab(), this.czv()));
                    }
                } else {
                    num = this.dab();
                    num2 = this.czv();
                }
                this.ᜁ(num);
                this.ᜀ(num2);
            } else {
                double num3 = 0.0;
                if (this.cir()) {
                    if (this.IsRotated()) {
                        float num4 = AngleHelper.ᜃ(Math.Abs(this.ᝉ()));
                        num3 = (double)this.czv() / Math.Sin((double)num4);
                    }
                } else {
                    num3 = A_0.ᜏ();
                }
                this.ᜁ(num3);
            }
        }
        this.ᜀ(A_0.ᜃ());
    }
    /// <summary>
    /// Shrink-to-fit is cleared here, so later paint passes treat the cell as a normal one.
    /// </summary>
    internal void ApplyDefaults(LayoutContext A_0) {
        this.ឲ(A_0.ᜃ());
        this.SetShrinkToFit(false);
    }
    /// <summary>
    /// For CellText cells, mode ᜁ paints only cells without shrink-to-fit and mode ᜃ paints only
    /// those with it. Other kinds and modes follow ᝧ().
    /// </summary>
    internal override void ApplyAction(ShapeRenderer A_0, LinePaintMode A_1) {
        bool flag = this.ᝧ();
        if (this.GetKind() == ElementKind.CellText) {
            switch (A_1) {
            case LinePaintMode.ᜁ:
                flag = !this.IsShrinkToFit();
                break;
            case LinePaintMode.ᜃ:
                flag = this.IsShrinkToFit();
                break;
            }
        }
        if (flag) {
            this.bqk(A_0, A_1);
        }
    }
    /// <summary>
    /// Sets both the first cell and the current cell. SetCell alone then moves only the current
    /// cell, as IsChangedFrom does after this call.
    /// </summary>
    internal void SetFirstCell(int A_0, int A_1) {
        this.row = (this.firstRow = A_0);
        this.column = (this.firstColumn = A_1);
    }
    internal void SetCell(int A_0, int A_1) {
        this.row = A_0;
        this.column = A_1;
    }
    internal void SetKind(ElementKind A_0) {
        this.kind = A_0;
    }
    /// <summary>
    /// Clears ᜍ and appends A_1 repeatedly, keeping Output2 within 65535 characters. It stops when
    /// the text no longer fits, after removing the last copy by cutting Output2 back by A_1.Length.
    /// It also stops when the measured ᝎ() or ᝏ() stops growing, so a pattern that adds no width
    /// cannot loop forever.
    /// </summary>
    private void FillWithText(LayoutContext A_0, string A_1, bool A_2, bool A_3) {
        this.ᜍ.Clear();
        double num = 0.0;
        double num2 = 0.0;
        while (this.ᜍ.Output2.ᜆ() + A_1.Length <= 65535) {
            this.ᜍ.Output2.ᜄ(A_1);
            this.SetDisplayText(this.ᜍ.Output2.ToString(), false);
            this.ApplySize(A_0);
            if ((A_2 && this.ᜡ() > this.czv()) || (!A_2 && this.ᜢ() > (double)this.dab())) {
                ref CharBuffer state = ref this.ᜍ.Output2;
                state.ᜅ(state.ᜆ() - A_1.Length);
                this.SetDisplayText(this.ᜍ.Output2.ToString(), false);
                break;
            }
            if ((A_3 && this.ᝎ() <= num2) || (!A_3 && this.ᝏ() <= num)) {
                break;
            }
            num = this.ᝏ();
            num2 = this.ᝎ();
        }
    }
    /// <summary>
    /// When A_1 is true every "\n" is removed before the text is stored, so callers that pass true
    /// get single-line text.
    /// </summary>
    private void SetDisplayText(string A_0, bool A_1) {
        if (A_1) {
            A_0 = A_0.Replace("\n", "");
        }
        this.ᜁ(A_0);
    }

    internal partial class LayoutCellList : UIElement.UIList<LayoutCell> {
        /// <summary>
        /// Both index methods return -1 for an empty list. Otherwise they read FirstColumn of the
        /// first or last cell.
        /// </summary>
        internal int FirstColumnIndex() {
            int result;
            if (this.Count <= 0) {
                result = -1;
            } else {
                result = this.First.FirstColumn();
            }
            return result;
        }
        internal int LastColumnIndex() {
            int result;
            if (this.Count <= 0) {
                result = -1;
            } else {
                result = this.Last.FirstColumn();
            }
            return result;
        }
        /// <summary>
        /// Does nothing unless the spec has remaining steps. With a negative offset, cells whose
        /// FirstColumn is at or after Current() are moved left to the front of the list and
        /// shifted, and the rest are recycled. With a non-negative offset, the list is scanned from
        /// the end: cells past Limit() are recycled and the rest are shifted by the offset.
        /// </summary>
        internal void ApplyShift(ShiftChange.ShiftSpec A_0) {
            if (A_0.HasRemainingSteps()) {
                int current = A_0.Current();
                int limit = A_0.Limit();
                int offset = A_0.Offset();
                if (offset < 0) {
                    int num = 0;
                    for (int i = 0; i < this.Count; i++) {
                        LayoutCell cell = this[i];
                        if (cell.FirstColumn() >= current) {
                            // num counts kept cells, so a kept cell slides down into slot num2 and
                            // its old slot is cleared. Example: keeping slots 1 and 3 out of 4
                            // moves them to 0 and 1, and Count becomes 2.
                            int num2 = num++;
                            LayoutCell target = this[num2];
                            if (target != cell) {
                                target = cell;
                                this[num2] = cell;
                                this[i] = null;
                            }
                            target.ᤋ(offset, 0);
                        } else {
                            this.AddRecyclable(cell);
                            this[i] = null;
                        }
                    }
                    this.Count = num;
                } else {
                    for (int j = this.Count - 1; j >= 0; j--) {
                        LayoutCell cell2 = this[j];
                        if (cell2.FirstColumn() <= limit) {
                            cell2.ᤋ(offset, 0);
                        } else {
                            this.AddRecyclable(cell2);
                            this[j] = null;
                            // Cells are only dropped from the end here, because any cell past the
                            // limit is assumed to sit at the tail. Lowering Count trims it while
                            // the reverse scan continues.
                            this.Count--;
                        }
                    }
                }
            }
        }
        internal override UIElement CreateUIElement() {
            return new LayoutCell();
        }
        internal bool AnyChangedFrom(LayoutContext A_0) {
            for (int i = 0; i < this.Count; i++) {
                if (this[i].IsChangedFrom(A_0)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// State ᜂ sets flag and flag2, and state ᜃ also sets flag3. Bordered cells get defaults on
        /// refresh and their range trimmed. Formula cells are painted in mode ᜁ under flag3, and
        /// added to the items when not already present and their conditions hold. Other cells get
        /// defaults on refresh when flag2 is set or the span list contains their first cell.
        /// </summary>
        internal void Render(LayoutContext A_0) {
            ShapeRenderer renderer = A_0.ᜃ();
            PaneModel pane = A_0.ᜑ();
            ElementCollection items = pane.ᜆ();
            CellBorderPainter borderPainter = pane.ᜃ();
            CellSpanList spans = A_0.ᜌ();
            bool refresh = A_0.ᜋ();
            ElementState state = A_0.ᜄ();
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            switch (state) {
            case ElementState.ᜂ:
                flag = (flag2 = true);
                break;
            case ElementState.ᜃ:
                flag3 = (flag = (flag2 = true));
                break;
            }
            for (int i = 0; i < this.Count; i++) {
                LayoutCell cell = this[i];
                if (cell.HasBorder()) {
                    if (refresh) {
                        cell.ApplyDefaults(A_0);
                    }
                    borderPainter.TrimBorderRange(A_0, cell.czy());
                } else if (cell.IsFormula()) {
                    if (flag3) {
                        cell.bqk(renderer, LinePaintMode.ᜁ);
                    }
                    if (items.FindItemByKey(cell) == null) {
                        // The cell is added only when ciu() holds and either flag is set, or a
                        // refresh is running and spans.ContainsRow accepts the cell's FirstColumn.
                        if (cell.ciu() && (flag || refresh && spans.ContainsRow(cell.FirstColumn()))) {
                            items.AddItem(cell);
                        }
                        borderPainter.TrimBorderRange(A_0, cell.czy());
                    }
                } else if (refresh && (flag2 || spans.Contains(cell.FirstRow(), cell.FirstColumn()))) {
                    cell.ApplyDefaults(A_0);
                }
            }
        }
    }
}
