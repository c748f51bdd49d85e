/*
 * Holds the format state of one chart element of a given FillKind and supplies its default
 * colours, fill and line to the CellFormat2 it owns through the CellFormat2.IObserver callbacks.
 * The constructor creates that CellFormat2 with this object as its observer. Initialize sets
 * visibility to Option0 and turns on the access bits that back Visible and Selected. IsDirty
 * decides whether Save writes anything, and Load reads visibility and access in the same order
 * Save writes them. CopyFrom and SameAs cover formatting, visibility and access, but not sheet or
 * kind.
 */
using System;
using System.Drawing;
using System.Diagnostics;

class ShapeFormat : CellFormat2.IObserver
{
    AxisSettings CellFormat2.IObserver.ᜀ()
    {
        return this.Sheet;
    }
    Options CellFormat2.IObserver.ᜁ()
    {
        // Both Flag0 and Flag1 are reported, but the callback below acts only on Flag0.
        return Options.Flag0 | Options.Flag1;
    }
    void CellFormat2.IObserver.ᜀ(Options options)
    {
        // The sheet's ᜤ is called only when Flag0 is set and the kind is Value1; every other
        // combination does nothing.
        if ((options & Options.Flag0) != Options.None)
        {
            FillKind kind = this.Kind;
            if (kind == FillKind.Value1)
            {
                this.Sheet.ᜤ();
            }
        }
    }
    void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out Switch state)
    {
        // This overload returns the same Window and WindowText defaults for every kind, unlike the
        // ThemeColor2 overloads, which vary by kind.
        color = SpreadsheetGear.SystemColors.Window;
        state = Switch.On;
    }
    void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out DirectionKind direction, out OffsetKind offset)
    {
        color = SpreadsheetGear.SystemColors.WindowText;
        direction = DirectionKind.Value0;
        offset = OffsetKind.None;
    }
    /// <summary>
    /// The default fill is the Window theme colour. Kinds Value2 to Value4 get fill off. Value1
    /// (the plot area) is filled only in a 2-D chart (a 3-D chart shows walls and floor there),
    /// and every other kind gets fill on.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch state)
    {
        color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
        FillKind kind = this.Kind;
        switch (kind)
        {
        case FillKind.Value0:
        case FillKind.Value1:
        default:
        {
            if (kind == FillKind.Value1)
            {
                if (!Series2.Is3DType(this.Sheet.ChartType))
                {
                    state = Switch.On;
                }
                else
                {
                    state = Switch.Off;
                }
            }
            else
            {
                state = Switch.On;
            }
            break;
        }
        case FillKind.Value2:
        case FillKind.Value3:
        case FillKind.Value4:
        {
            state = Switch.Off;
            break;
        }
        }
    }
    /// <summary>
    /// Gives the default line: WindowText colour and a 0.75 width for every kind. Kinds Value1,
    /// Value3 and Value4 get direction Value5, and any other kind gets Value0; for example, Value2
    /// falls through to default and gets Value0.
    /// </summary>
    void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind direction, out float width)
    {
        color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
        FillKind kind = this.Kind;
        switch (kind)
        {
        case FillKind.Value0:
        case FillKind.Value1:
        case FillKind.Value3:
        case FillKind.Value4:
        default:
        {
            if (kind == FillKind.Value1 || kind == FillKind.Value3 || kind == FillKind.Value4)
            {
                direction = DirectionKind.Value5;
            }
            else
            {
                direction = DirectionKind.Value0;
            }
            break;
        }
        }
        width = 0.75F;
    }
    void CellFormat2.IObserver.ᜀ(ScopeKind scope)
    {
    }
    internal CellFormat2 Formatting
    {
        get
        {
            return this.formatting;
        }
    }
    internal AxisSettings Sheet
    {
        get
        {
            return this.sheet;
        }
    }
    internal FillKind Kind
    {
        get
        {
            return this.kind;
        }
    }
    internal bool Selected
    {
        get
        {
            // Selected and Visible are separate bits of access, so setting one leaves the other
            // and any other bits unchanged.
            return (this.access & Access.Option2) != 0;
        }
        set
        {
            if (value)
            {
                this.access |= Access.Option2;
            }
            else
            {
                this.access &= ~Access.Option2;
            }
        }
    }
    internal bool Visible
    {
        get
        {
            return (this.access & Access.Option1) != 0;
        }
        set
        {
            if (value)
            {
                this.access |= Access.Option1;
            }
            else
            {
                this.access &= ~Access.Option1;
            }
        }
    }
    internal void Detach()
    {
        this.sheet.ᜤ();
    }
    /// <summary>
    /// Copies formatting, visibility and access only; this object keeps its own sheet and kind.
    /// </summary>
    internal void CopyFrom(ShapeFormat other)
    {
        this.formatting.ᜀ(other.formatting);
        this.visibility = other.visibility;
        this.access = other.access;
    }
    /// <summary>
    /// After this, members that use sheet or formatting, such as Detach, CopyFrom, SameAs, Refresh
    /// and Save, must not be called.
    /// </summary>
    internal void Reset()
    {
        this.sheet = null;
        this.formatting = null;
    }
    internal bool SameAs(ShapeFormat other)
    {
        // Kind and sheet are not compared, so two formats of different kinds can be equal.
        return this.access == other.access && this.visibility == other.visibility && this.formatting.ᜁ(other.formatting);
    }
    internal void Initialize()
    {
        this.formatting.loy();
        this.visibility = Visibility.Option0;
        // These are the defaults IsDirty tests against: Visible and Selected both on, and
        // visibility zero if Option0 is zero.
        this.access = Access.Option1 | Access.Option2;
    }
    internal void Refresh()
    {
        // Value0, Value1 and Value4 call lpc and then lpe, Value2 and Value3 call lpb, and any
        // other kind leaves the formatting untouched.
        switch (this.Kind)
        {
        case FillKind.Value0:
        case FillKind.Value1:
        case FillKind.Value4:
        {
            CellFormat2 format = this.formatting;
            format.lpc();
            format.lpe();
            break;
        }
        case FillKind.Value2:
        case FillKind.Value3:
        {
            this.formatting.lpb();
            break;
        }
        }
    }
    internal void Load(RecordWriter stream)
    {
        // Reads two values in the order Save writes them, visibility first and then access.
        this.visibility = (Visibility)stream.ᜠ();
        this.access = (Access)stream.ᜠ();
    }
    internal bool IsDirty()
    {
        // Dirty as soon as visibility is non-zero or either the Selected or Visible bit is
        // cleared. Otherwise Value2 and Value3 always count as dirty, and Value0, Value1 and
        // Value4 count as dirty only if fill or line is not automatic; any other kind counts as
        // clean.
        bool result = this.visibility != 0 || !this.Selected || !this.Visible;
        if (!result)
        {
            FillKind kind = this.Kind;
            switch (kind)
            {
            case FillKind.Value0:
            case FillKind.Value1:
            case FillKind.Value4:
            {
                result = !this.formatting.IsAutomatic() || !this.formatting.IsAutomaticLine();
                break;
            }
            case FillKind.Value2:
            case FillKind.Value3:
            {
                result = true;
                break;
            }
            }
        }
        return result;
    }
    internal void Save(RecordWriter stream)
    {
        // A clean format writes nothing, so Load is only reached for elements that were saved.
        if (this.IsDirty())
        {
            RecordWriter writer = stream;
            writer.ᜀ(RecordWriterMode.Frame);
            // The two UInt16 fields go before the chart block, and the formatting is written
            // between the begin and end markers.
            writer.WriteUInt16((int)this.visibility);
            writer.WriteUInt16((int)this.access);
            writer.ᜊ();
            writer.WriteChartBegin();
            this.formatting.ᜇ(stream);
            writer.WriteChartEnd();
        }
    }
    internal ShapeFormat(AxisSettings sheet, FillKind kind)
    {
        this.sheet = sheet;
        this.kind = kind;
        // Sheet and kind are assigned first, so both are already set when the new CellFormat2
        // receives this object as its observer.
        this.formatting = new CellFormat2(this);
    }
    private AxisSettings sheet;

    private CellFormat2 formatting;

    private FillKind kind;

    private Visibility visibility;

    private Access access;
}
