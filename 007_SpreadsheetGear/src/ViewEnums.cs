using System;

/// <summary>
/// The state of a shape interaction: Dirty once something changed, Locked while the shapes may not
/// move.
/// </summary>
[Flags]
internal enum InteractionFlags
{
    None = 0,
    Dirty = 1,
    Locked = 2,
}

/// <summary>
/// How the selection is being extended: Extended adds areas, RangeMode extends the last area.
/// </summary>
[Flags]
internal enum ModeFlags
{
    None = 0,
    Extended = 1,
    RangeMode = 2,
}

/// <summary>
/// The state of the selection being made: Active while the pointer is down, Anchored once an
/// anchor cell is fixed, Pinned while the anchor may not move.
/// </summary>
[Flags]
internal enum SelectionFlags
{
    None = 0,
    Active = 1,
    Anchored = 2,
    Pinned = 4,
}

/// <summary>
/// How a shape joins the shape selection.
/// </summary>
internal enum SelectionFlag
{
    Replace,
    Clear,
}

/// <summary>
/// What a selection request is about.
/// </summary>
internal enum SelectionTarget
{
    None,
    Shape,
}

/// <summary>
/// How selected shapes move: Nudge moves them by whole steps from the keyboard.
/// </summary>
internal enum MoveMode
{
    Drag,
    Nudge,
}

/// <summary>
/// Where an edit started: in the cell or in the formula bar.
/// </summary>
internal enum StatusArea
{
    Cell,
    FormulaBar,
}

/// <summary>
/// What started an edit, or how an edit ends: nothing (the program), the keyboard, the mouse; ᜂ
/// forces an end of the edit that asks nothing and raises no prompt.
/// </summary>
[Flags]
internal enum KeyFlags
{
    None = 0,
    Keyboard = 1,
    ᜂ = 2,
    Mouse = 4,
}

/// <summary>
/// The mode of an edit: ᜀ while nothing is edited; Edit changes an entry in place (the arrow keys
/// move the caret); Enter types an entry (the arrow keys end it, or point at cells after an
/// operator of a formula); ᜃ points at cells for the formula. ᜁ and ᜂ are Edit and Enter.
/// </summary>
internal enum EditMode
{
    ᜀ,
    Edit,
    Enter,
    ᜃ,
    ᜁ = Edit,
    ᜂ = Enter,
}

/// <summary>
/// Which editor an edit runs in; ᜃ is the in-cell editor.
/// </summary>
internal enum EditorKind
{
    None,
    ᜃ,
}

[Flags]
internal enum MenuItemOptions
{
    None = 0,
    HandleClick = 1,
}

/// <summary>
/// The kind of item a platform factory makes.
/// </summary>
internal enum ItemType
{
    Menu,
    List,
}

/// <summary>
/// How an item of the filter menu is drawn.
/// </summary>
internal enum MenuItemKind
{
    Label2,
    Header,
    Checkable,
    Painted,
    PaintedDisabled,
}

/// <summary>
/// Whether an item of the filter menu opens a sub-menu or is selected itself: only Selectable
/// items run an action when clicked.
/// </summary>
[Flags]
internal enum MenuItemMode
{
    Expandable = 0,
    Selectable = 1,
}

/// <summary>
/// The layers and panes the platform factory paints.
/// </summary>
internal enum PaneKind
{
    Unspecified,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    Left,
    Right,
    OverallBackground,
    OverallForeground,
    CornerOverlay,
    CornerOverlayLink,
    FilterButton,
    Button,
    List,
    Shape,
}

/// <summary>
/// Which part of a window an invalidation touches: the grid (Value1) or the sheet tab strip.
/// </summary>
internal enum ViewUpdate
{
    Value0,
    Value1,
    Strip,
}

/// <summary>
/// The border lines of a selection the border tools pick, as flags (the bits of BorderEdges).
/// </summary>
[System.Flags]
internal enum BorderSelection
{
    EdgeLeft = 1,
    EdgeTop = 2,
    EdgeRight = 4,
    EdgeBottom = 8,
    InsideVertical = 16,
    InsideHorizontal = 32,
    Left = EdgeLeft,
    Top = EdgeTop,
    Right = EdgeRight,
    Bottom = EdgeBottom,
    Outline = EdgeLeft | EdgeTop | EdgeRight | EdgeBottom,
}

/// <summary>
/// The comparison of one custom filter condition; ᜉ and ᜋ are the negated text comparisons
/// (does not begin with, does not end with).
/// </summary>
internal enum FilterCondition
{
    None2,
    Equal2,
    NotEqual2,
    GreaterThan,
    GreaterThanOrEqual,
    LessThan,
    LessThanOrEqual,
    BeginsWith,
    ᜉ,
    EndsWith,
    ᜋ,
    Contains,
    NotContains,
}
