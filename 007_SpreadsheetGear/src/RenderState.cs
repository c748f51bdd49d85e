/// <summary>
/// Holds a pane's pending rendering work as three flag sets (dirty, format and value) plus a row
/// and a column anchor, each with an index, and answers single-bit queries on them. Set methods OR
/// bits in and Clear methods mask them out, leaving other bits alone. DirtyFlags.ᜂ also affects
/// both anchors: setting it sets them to ExportFormat.Option4 with index -1, and clearing it resets
/// them to Option0 with index -1. IsDirty reports whether any of this state is non-zero.
/// </summary>
internal class RenderState
{
    private DirtyFlags dirtyFlags;
    private DisplayFlags formatFlags;
    private ViewOptions valueFlags;
    private ExportFormat rowAnchor;
    private ExportFormat columnAnchor;
    private int rowAnchorIndex;
    private int columnAnchorIndex;

    /// <summary>
    /// Anchors count as pending work too: with no flags set but a row anchor present, the result is
    /// true.
    /// </summary>
    internal bool IsDirty()
    {
        if (!HasDirtyFlags() && !HasAnchor() && !HasFormatFlags())
            return HasValueFlags();
        return true;
    }

    internal bool HasValueFlags()
    {
        return valueFlags != 0;
    }

    internal bool HasDirtyFlags()
    {
        return dirtyFlags != 0;
    }

    internal bool HasFormatFlags()
    {
        return formatFlags != 0;
    }

    internal bool HasValueFlag1()
    {
        return (ViewOptions.Value1 & valueFlags) != 0;
    }

    internal bool HasValueFlag2()
    {
        return (ViewOptions.Value2 & valueFlags) != 0;
    }

    /// <summary>
    /// Method numbers do not follow the enum names: HasValueFlag3 tests Value4, HasValueFlag4 tests
    /// Value1024 and HasValueFlag11 tests Value16.
    /// </summary>
    internal bool HasValueFlag3()
    {
        return (ViewOptions.Value4 & valueFlags) != 0;
    }

    internal bool HasValueFlag4()
    {
        return (ViewOptions.Value1024 & valueFlags) != 0;
    }

    internal bool HasValueFlag5()
    {
        return (ViewOptions.Value8 & valueFlags) != 0;
    }

    internal bool HasValueFlag6()
    {
        return (ViewOptions.Value32 & valueFlags) != 0;
    }

    internal bool HasValueFlag7()
    {
        return (ViewOptions.Value64 & valueFlags) != 0;
    }

    internal bool HasValueFlag8()
    {
        return (ViewOptions.Value128 & valueFlags) != 0;
    }

    internal bool HasValueFlag9()
    {
        return (ViewOptions.Value256 & valueFlags) != 0;
    }

    internal bool HasValueFlag10()
    {
        return (ViewOptions.Value512 & valueFlags) != 0;
    }

    internal bool HasValueFlag11()
    {
        return (ViewOptions.Value16 & valueFlags) != 0;
    }

    internal bool HasDirtyFlag1()
    {
        return (DirtyFlags.ᜃ & dirtyFlags) != 0;
    }

    internal bool HasDirtyFlag2()
    {
        return (DirtyFlags.ᜄ & dirtyFlags) != 0;
    }

    internal bool HasDirtyFlag3()
    {
        return (DirtyFlags.ᜁ & dirtyFlags) != 0;
    }

    /// <summary>
    /// The rows and columns in view must be laid out again (a scroll anchor moved too).
    /// </summary>
    internal bool NeedsRebuild()
    {
        // A set row or column anchor alone is enough, even with the Layout bit clear.
        return (DirtyFlags.Layout & dirtyFlags) != 0 || HasAnchor();
    }

    /// <summary>
    /// Gives the same result as NeedsRebuild.
    /// </summary>
    internal bool NeedsRefresh()
    {
        return NeedsRebuild();
    }

    /// <summary>
    /// The outline band must be laid out again.
    /// </summary>
    internal bool SkipSpaces()
    {
        return HasDirtyFlag2();
    }

    /// <summary>
    /// Same effect as ClearDirtyFlags, including its anchor reset.
    /// </summary>
    internal void ᜀ(DirtyFlags flags)
    {
        ClearDirtyFlags(flags);
    }

    internal bool HasAnchor()
    {
        if (!HasRowAnchor())
            return HasColumnAnchor();
        return true;
    }

    internal bool HasRowAnchor()
    {
        return rowAnchor != 0;
    }

    internal bool HasColumnAnchor()
    {
        return columnAnchor != 0;
    }

    internal bool HasFormatFlag1()
    {
        return (DisplayFlags.Flag0 & formatFlags) != 0;
    }

    internal bool HasFormatFlag2()
    {
        return (DisplayFlags.Flag1 & formatFlags) != 0;
    }

    /// <summary>
    /// HasFormatFlag3 tests Flag3, but HasFormatFlag4 tests Flag2.
    /// </summary>
    internal bool HasFormatFlag3()
    {
        return (DisplayFlags.Flag3 & formatFlags) != 0;
    }

    internal bool HasFormatFlag4()
    {
        return (DisplayFlags.Flag2 & formatFlags) != 0;
    }

    internal int RowAnchorIndex()
    {
        return rowAnchorIndex;
    }

    /// <summary>
    /// Setter overload; it stores the index unchanged, unlike SetAnchor, which converts it through
    /// the layout.
    /// </summary>
    internal void RowAnchorIndex(int index)
    {
        rowAnchorIndex = index;
    }

    internal int ColumnAnchorIndex()
    {
        return columnAnchorIndex;
    }

    internal void ColumnAnchorIndex(int index)
    {
        columnAnchorIndex = index;
    }

    internal ExportFormat RowAnchor()
    {
        return rowAnchor;
    }

    internal ExportFormat ColumnAnchor()
    {
        return columnAnchor;
    }

    internal DisplayFlags FormatFlags()
    {
        return formatFlags;
    }

    internal ViewOptions ValueFlags()
    {
        return valueFlags;
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void DebugCheck()
    {
    }

    internal void ClearValueFlags(ViewOptions flags)
    {
        valueFlags &= ~flags;
    }

    /// <summary>
    /// The anchor reset depends on the argument, not on the stored bits: passing DirtyFlags.ᜂ
    /// resets both anchors even if that bit was never set.
    /// </summary>
    internal void ClearDirtyFlags(DirtyFlags flags)
    {
        dirtyFlags &= ~flags;
        if ((flags & DirtyFlags.ᜂ) == 0)
            return;
        ResetRowAnchor();
        ResetColumnAnchor();
    }

    internal void ResetColumnAnchor()
    {
        columnAnchor = ExportFormat.Option0;
        columnAnchorIndex = -1;
    }

    internal void ResetRowAnchor()
    {
        rowAnchor = ExportFormat.Option0;
        rowAnchorIndex = -1;
    }

    internal void ClearFormatFlags(DisplayFlags flags)
    {
        formatFlags &= ~flags;
    }

    internal void SetValueFlags(ViewOptions flags)
    {
        valueFlags |= flags;
    }

    /// <summary>
    /// With DirtyFlags.ᜂ, any anchors chosen earlier through SetAnchor are overwritten on both
    /// axes.
    /// </summary>
    internal void SetDirtyFlags(DirtyFlags flags)
    {
        dirtyFlags |= flags;
        if ((flags & DirtyFlags.ᜂ) == 0)
            return;
        columnAnchor = ExportFormat.Option4;
        rowAnchor = ExportFormat.Option4;
        columnAnchorIndex = -1;
        rowAnchorIndex = -1;
    }

    internal void SetFormatFlags(DisplayFlags flags)
    {
        formatFlags |= flags;
    }

    /// <summary>
    /// Dirty flags go first, and only they have the anchor side effect; a zero argument leaves its
    /// set unchanged.
    /// </summary>
    internal void SetAllFlags(DirtyFlags dirty, DisplayFlags format, ViewOptions values)
    {
        SetDirtyFlags(dirty);
        SetFormatFlags(format);
        SetValueFlags(values);
    }

    /// <summary>
    /// Sets one axis only; the other anchor and its index keep their values. The index passes
    /// through layout.ᜅ for columns or layout.ᜄ for rows before it is stored.
    /// </summary>
    internal void SetAnchor(CellLayout layout, ExportFormat anchor, bool isColumn, int index)
    {
        if (isColumn)
        {
            columnAnchor = anchor;
            columnAnchorIndex = layout.ᜅ(index);
        }
        else
        {
            rowAnchor = anchor;
            rowAnchorIndex = layout.ᜄ(index);
        }
    }
}
