using System;
using System.Diagnostics;

/// <summary>
/// Holds interaction state as separate flag sets plus a cell cache. Each Set or Clear method
/// changes only the bits passed to it and leaves all others untouched. A window's view model and
/// its sheet tab strip keep here which parts of the view wait for a new layout or a repaint
/// (Set, Clear and the Is...Pending checks).
/// </summary>
class RefreshTracker
{
    InteractionFlags flags;
    StyleFlags viewFlags;
    ModeFlags modeFlags;
    SelectionFlags selectionFlags;
    CellCache history;
    RefreshFlags pending;

    internal RefreshTracker()
    {
        this.history = new CellCache();
    }

    internal bool IsDirty()
    {
        return (this.flags & InteractionFlags.Dirty) != 0;
    }

    internal bool IsLocked()
    {
        return (this.flags & InteractionFlags.Locked) != 0;
    }

    internal bool IsAnchored()
    {
        return (this.selectionFlags & SelectionFlags.Anchored) != 0;
    }

    internal bool IsPinned()
    {
        return (this.selectionFlags & SelectionFlags.Pinned) != 0;
    }

    internal bool IsVisible()
    {
        return (this.viewFlags & StyleFlags.Flag8) != 0;
    }

    internal bool IsEnabled()
    {
        return (this.viewFlags & StyleFlags.Flag64) != 0;
    }

    internal bool IsCollapsed()
    {
        return (this.viewFlags & StyleFlags.Flag128) != 0;
    }

    internal bool IsHidden()
    {
        return (this.viewFlags & StyleFlags.Flag256) != 0;
    }

    internal bool IsSelected()
    {
        return (this.viewFlags & StyleFlags.Flag512) != 0;
    }

    internal bool IsFocused()
    {
        return (this.viewFlags & StyleFlags.Flag1024) != 0;
    }

    internal bool IsHovered()
    {
        return (this.viewFlags & StyleFlags.Flag2) != 0;
    }

    internal bool HasHistory()
    {
        return this.history.HasEntries();
    }

    internal bool IsBordered()
    {
        return (this.viewFlags & StyleFlags.Flag16) != 0;
    }

    internal bool IsBold()
    {
        return (this.viewFlags & StyleFlags.Flag4) != 0;
    }

    internal bool IsMerged()
    {
        return (this.viewFlags & StyleFlags.Flag32) != 0;
    }

    internal bool IsEditing()
    {
        return (this.viewFlags & StyleFlags.Flag1) != 0;
    }

    internal bool IsRangeMode()
    {
        return (this.modeFlags & ModeFlags.RangeMode) != 0;
    }

    internal bool IsExtended()
    {
        return (this.modeFlags & ModeFlags.Extended) != 0;
    }

    internal bool IsEditingOrActive()
    {
        // This is true when either the Locked interaction flag or the editing view flag is set.
        return this.IsLocked() || this.IsEditing();
    }

    internal bool HasSelectionFlags()
    {
        return this.selectionFlags != 0;
    }

    internal bool HasViewFlagsOrHistory()
    {
        // A modified history counts here even when every view flag is clear.
        return this.viewFlags != 0 || this.history.IsModified();
    }

    internal bool HasModeFlags()
    {
        return this.modeFlags != 0;
    }

    internal bool HasFlags()
    {
        return this.flags != 0;
    }

    internal CellCache GetHistory()
    {
        return this.history;
    }

    internal StyleFlags GetViewFlags()
    {
        return this.viewFlags;
    }

    /// <summary>
    /// Calls to these methods are removed by the compiler unless DEBUG is defined.
    /// </summary>
    [Conditional("DEBUG")]
    internal void DebugValidateFlags()
    {
    }

    [Conditional("DEBUG")]
    internal void DebugDumpState()
    {
    }

    [Conditional("DEBUG")]
    internal void DebugCheckConsistency()
    {
    }

    [Conditional("DEBUG")]
    internal void DebugLogTransition()
    {
    }

    internal void ClearSelectionFlags(SelectionFlags Flags)
    {
        // Clearing a bit that is already clear has no effect. Passing 0 changes nothing.
        this.selectionFlags &= ~Flags;
    }

    internal void ClearViewFlags(StyleFlags Flags)
    {
        this.viewFlags &= ~Flags;
    }

    internal void ClearModeFlags(ModeFlags Flags)
    {
        this.modeFlags &= ~Flags;
    }

    internal void ClearFlags(InteractionFlags Flags)
    {
        this.flags &= ~Flags;
    }

    internal void SetSelectionFlags(SelectionFlags Flags)
    {
        this.selectionFlags |= Flags;
    }

    internal void SetViewFlags(StyleFlags Flags)
    {
        this.viewFlags |= Flags;
    }

    internal void SetModeFlags(ModeFlags Flags)
    {
        this.modeFlags |= Flags;
    }

    internal void SetFlags(InteractionFlags Flags)
    {
        this.flags |= Flags;
    }

    internal void ResetHistory()
    {
        // Only the cache is emptied. The flag sets are left unchanged.
        this.history.Clear();
    }

    /// <summary>
    /// Layout is pending as a view flag (the sheet's panes) or a strip flag (the sheet tabs).
    /// </summary>
    internal bool IsLayoutPending()
    {
        return (this.pending & RefreshFlags.Layout) != 0 || (this.viewFlags & StyleFlags.Layout) != 0;
    }

    internal bool IsPositionPending()
    {
        return (this.pending & RefreshFlags.Position) != 0;
    }

    internal bool IsSelectionPending()
    {
        return (this.viewFlags & StyleFlags.Selection) != 0;
    }

    internal bool IsScrollPending()
    {
        return (this.viewFlags & StyleFlags.Scroll) != 0;
    }

    internal void Set(StyleFlags parts)
    {
        this.SetViewFlags(parts);
    }

    internal void Clear(StyleFlags parts)
    {
        this.ClearViewFlags(parts);
    }

    internal void SetPending(RefreshFlags parts)
    {
        this.pending |= parts;
    }

    internal void ClearPending(RefreshFlags parts)
    {
        this.pending &= ~parts;
    }

    /// <summary>
    /// The selection flags under their view names: Value1 marks the selection active.
    /// </summary>
    internal void Set(ColorMask mask)
    {
        this.SetSelectionFlags((SelectionFlags)(int)mask);
    }

    /// <summary>
    /// Empties the cell cache; the pending parts stay.
    /// </summary>
    internal void Reset()
    {
        this.ResetHistory();
    }
}
