using System;

/// <summary>
/// Key codes of the view's key events. The names and values are those of
/// System.Windows.Forms.Keys, so a Keys value converts by name or by number.
/// </summary>
internal enum Key
{
    None = 0,
    Back = 8,
    Tab = 9,
    Enter = 13,
    ShiftKey = 16,
    Escape = 27,
    Space = 32,
    PageUp = 33,
    PageDown = 34,
    End = 35,
    Home = 36,
    Left = 37,
    Up = 38,
    Right = 39,
    Down = 40,
    Delete = 46,
    A = 65,
    B = 66,
    C = 67,
    D = 68,
    F = 70,
    H = 72,
    I = 73,
    L = 76,
    R = 82,
    S = 83,
    U = 85,
    V = 86,
    X = 88,
    Y = 89,
    Z = 90,
    F2 = 113,
    F3 = 114,
    F4 = 115,
    F5 = 116,
    F6 = 117,
    F7 = 118,
    F9 = 120,
    F12 = 123,
    LeftShift = 160,
    RightShift = 161,
    ProcessKey = 229,
    // The other Keys names of the same codes (Enum.GetName may give either).
    Return = Enter,
    Prior = PageUp,
    Next = PageDown,
}

/// <summary>
/// The mouse button state of a pointer event: no button, the primary button, or another button.
/// A gesture ends only on a release in the phase that began it.
/// </summary>
internal enum PointerState
{
    Idle,
    Started,
    Dragging,
}

/// <summary>
/// What lies under the pointer, which picks the cursor. The values match CursorKind one for one;
/// None keeps the current cursor.
/// </summary>
internal enum StateCommand
{
    None,
    Arrow,
    Default,
    HandPoint,
    IBeam,
    Move,
    SizeNESW,
    SizeNS,
    SizeNWSE,
    SizeWE,
    Cell,
    Crosshair,
    ColumnResize,
    RowResize,
    ColumnSplit,
    RowSplit,
    DragCopy,
    DragMove,
    DrawShape,
    Rotate,
    MoveVertex,
    /// <summary>The plain cell cursor a sheet tool shows when nothing else is under the pointer.</summary>
    Stop = Cell,
    /// <summary>No cursor change: the answer for transitions that do not hover.</summary>
    ᜀ = None,
    /// <summary>Over a hyperlink.</summary>
    ᜑ = HandPoint,
    /// <summary>Over a cell link.</summary>
    ᜐ = Arrow,
}

/// <summary>
/// The step of a gesture a tool is asked about: none, a tool taking over, a drag step, a hover.
/// </summary>
internal enum TransitionKind
{
    None2,
    Enter2,
    Commit,
    Cancel2,
}

/// <summary>
/// Which confirmation a command asks for before a step that cannot be undone.
/// </summary>
internal enum ConfirmationEvent
{
    Left,
    DeleteSeries,
}

/// <summary>
/// The thread a control's UI work runs on; Zero is the control's own thread.
/// </summary>
internal enum ControlRenderState
{
    Zero,
}

/// <summary>
/// A pointer event of the view in the coordinates of the tool handling it. Handled is the only
/// value a tool may change.
/// </summary>
internal class InputEventArgs
{
    private int x;
    private int y;
    private int clicks;
    private int wheelDelta;
    private PointerState phase;
    private bool handled;

    internal InputEventArgs(int x, int y, int clicks, int wheelDelta, PointerState phase)
    {
        this.x = x;
        this.y = y;
        this.clicks = clicks;
        this.wheelDelta = wheelDelta;
        this.phase = phase;
    }

    /// <summary>
    /// Maps a mouse event: no button is Idle, the left button Started, any other button Dragging.
    /// </summary>
    internal static InputEventArgs FromMouse(System.Windows.Forms.MouseEventArgs e)
    {
        PointerState phase = PointerState.Idle;
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
            phase = PointerState.Started;
        else if (e.Button != System.Windows.Forms.MouseButtons.None)
            phase = PointerState.Dragging;
        return new InputEventArgs(e.X, e.Y, e.Clicks, e.Delta, phase);
    }

    internal int X() { return x; }
    internal int Y() { return y; }
    internal int ᜅ() { return x; }
    internal int ᜆ() { return y; }

    /// <summary>
    /// The click count: 2 for a double click.
    /// </summary>
    internal int ᜁ() { return clicks; }

    internal int WheelDelta
    {
        get { return wheelDelta; }
    }

    internal PointerState Phase
    {
        get { return phase; }
    }

    internal bool Handled
    {
        get { return handled; }
        set { handled = value; }
    }

    internal void ᜀ(bool value) { handled = value; }
}

/// <summary>
/// A control that view code may focus and call back on its own thread: the view-side names of
/// IUiThreadTarget, which every such control implements as well.
/// </summary>
internal interface IControlHost : IUiThreadTarget
{
    bool ContainsFocus { get; }
    bool Focused { get; }
    new bool InvokeRequired { get; }
    ControlRenderState UIThread { get; set; }
    new void BeginInvoke(Delegate method, object[] args);
    void Focus();
    /// <summary>
    /// Whether the control shows the validation input message of the cell it edits.
    /// </summary>
    bool ShowsInputMessages();
}
