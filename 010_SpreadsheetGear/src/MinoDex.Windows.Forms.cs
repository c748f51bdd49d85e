/// <summary>
/// Draws a combo-box-like control that shows the current item of a picker control, and opens a
/// ToolStripDropDown hosting that picker on a mouse down or on Return, Up or Down. The constructor
/// gets the picker from the abstract CreatePicker, so a subclass override runs before the subclass
/// constructor body. SetDropDownOpen only calls Show or Hide; the open flag changes only when the
/// drop-down reports OnOpened or OnClosed through SetOpen. A close clears canOpen, and a mouse
/// enter or mouse up sets it again, so a mouse down that arrives just after a close does not reopen
/// the drop-down. A change reported by the picker closes the drop-down, raises SelectionChanged and
/// repaints. ShapeDropDownPicker is a separate WorksheetDropDownControl for a shape that shows its
/// list drop-down below itself.
/// </summary>
internal abstract class DropDownPicker<TItem> : System.Windows.Forms.Control where TItem : ColorItemBase
{
    static readonly int DefaultHeight = SpreadsheetUiHelpers.DefaultControlHeight;
    /// <summary>
    /// Width and height use the same formula, so the button is square and leaves one margin above
    /// and below it; for example, a height of 20 with a margin of 2 gives a 16 by 16 button.
    /// </summary>
    static readonly int ButtonWidth = DefaultHeight - SpreadsheetUiHelpers.DefaultPickerMargin * 2;
    static readonly int ButtonHeight = DefaultHeight - SpreadsheetUiHelpers.DefaultPickerMargin * 2;
    static readonly int DefaultWidth = SpreadsheetUiHelpers.DefaultControlWidth;

    System.ComponentModel.IContainer components;
    ChangeNotifier<TItem> picker;
    PickerDropDown dropDown;
    /// <summary>
    /// Gate checked by OnMouseDown. SetOpen clears it when the drop-down closes, and OnMouseEnter
    /// or OnMouseUp sets it again.
    /// </summary>
    bool canOpen;
    /// <summary>
    /// Mirrors whether the drop-down is shown. It is written only by SetOpen, which runs from
    /// PickerDropDown.OnOpened and OnClosed.
    /// </summary>
    bool open;
    /// <summary>
    /// Both rectangles stay empty until UpdateLayout runs from InitLayout or OnResize.
    /// </summary>
    System.Drawing.Rectangle buttonBounds = System.Drawing.Rectangle.Empty;
    System.Drawing.Rectangle contentBounds = System.Drawing.Rectangle.Empty;

    public event System.EventHandler SelectionChanged;

    internal abstract ChangeNotifier<TItem> CreatePicker();

    public DropDownPicker()
    {
        components = new System.ComponentModel.Container();
        open = false;
        canOpen = true;
        // This is a virtual call in the constructor, so fields the subclass sets in its own
        // constructor are not yet assigned when CreatePicker runs.
        picker = CreatePicker();
        // Adding the picker to components means Dispose(true) disposes it together with this
        // control.
        components.Add(picker);
        picker.ᜀ(this);
        picker.ᜀ(new System.EventHandler(OnPickerChanged));
        picker.MouseDown += new System.Windows.Forms.MouseEventHandler(OnPickerMouseDown);
        dropDown = new PickerDropDown(this);
        dropDown.BackColor = System.Windows.Forms.ProfessionalColors.ToolStripDropDownBackground;
        // The picker is the only item of the drop-down, hosted as a control.
        dropDown.Items.Add(new System.Windows.Forms.ToolStripControlHost(picker));
        DoubleBuffered = true;
        // FixedHeight together with SetBoundsCore keeps the height at DefaultHeight.
        // AllPaintingInWmPaint with the empty OnPaintBackground leaves all painting, background
        // included, to OnPaint.
        SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
        SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
        SetStyle(System.Windows.Forms.ControlStyles.FixedHeight, true);
    }

    internal ChangeNotifier<TItem> GetPicker()
    {
        return picker;
    }

    internal void RefreshPicker()
    {
        GetPicker().ᜊ();
    }

    /// <summary>
    /// DrawPicker paints whatever this returns, so an override changes the item shown without
    /// changing the picker.
    /// </summary>
    internal virtual TItem GetValue()
    {
        return GetPickerValue();
    }

    internal bool HasValue()
    {
        return GetPicker().ᜋ();
    }

    internal int GetItemCount()
    {
        return GetPicker().ᜌ();
    }

    internal TItem GetPickerValue()
    {
        return GetPicker().ᜍ();
    }

    protected override System.Drawing.Size DefaultSize
    {
        get { return new System.Drawing.Size(DefaultWidth, DefaultHeight); }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
    {
        // The requested height is always replaced; for example, a request for height 50 still
        // yields DefaultHeight, while x, y and width pass through unchanged.
        base.SetBoundsCore(x, y, width, DefaultHeight, specified);
    }

    /// <summary>
    /// OnPaint depends on Enabled and Focused, so these overrides repaint whenever either changes.
    /// </summary>
    protected override void OnEnabledChanged(System.EventArgs e)
    {
        base.OnEnabledChanged(e);
        Invalidate();
    }

    protected override void OnGotFocus(System.EventArgs e)
    {
        base.OnGotFocus(e);
        Invalidate();
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
        base.OnLostFocus(e);
        Invalidate();
    }

    protected override void InitLayout()
    {
        base.InitLayout();
        // Computes the button and content rectangles before the first paint. OnResize recomputes
        // them because the button is anchored to the right edge.
        UpdateLayout();
    }

    protected override void OnResize(System.EventArgs e)
    {
        base.OnResize(e);
        UpdateLayout();
    }

    protected override bool IsInputKey(System.Windows.Forms.Keys key)
    {
        // Masking with KeyCode strips modifiers, so Shift+Down also counts. Returning true sends
        // these keys to OnKeyDown instead of letting them act as dialog navigation keys.
        switch (key & System.Windows.Forms.Keys.KeyCode)
        {
            case System.Windows.Forms.Keys.Return:
            case System.Windows.Forms.Keys.Up:
            case System.Windows.Forms.Keys.Down:
                return true;
            default:
                return base.IsInputKey(key);
        }
    }

    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // When the control is disabled, or the key is any other key, Handled ends false and the
        // key goes on to other handlers.
        if (Enabled)
        {
            e.Handled = true;
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Return:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Down:
                    SetDropDownOpen(true);
                    return;
                default:
                    e.Handled = false;
                    return;
            }
        }
        e.Handled = false;
    }

    protected override void OnMouseEnter(System.EventArgs e)
    {
        canOpen = true;
    }

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (Enabled)
        {
            Focus();
            // This is false right after the drop-down closed, so that mouse down only focuses the
            // control.
            if (canOpen)
                SetDropDownOpen(true);
        }
    }

    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
        canOpen = true;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        bool enabled = Enabled;
        System.Drawing.Graphics graphics = e.Graphics;
        System.Drawing.Rectangle clientRectangle = ClientRectangle;
        // The background must be filled here, because OnPaintBackground paints nothing.
        graphics.FillRectangle(enabled ? System.Drawing.SystemBrushes.Window : System.Drawing.SystemBrushes.Control, clientRectangle);
        // Uses the visual-style combo button where the renderer is supported, otherwise the
        // classic ControlPaint button. Both paths show a pressed state while the drop-down is
        // open.
        if (System.Windows.Forms.ComboBoxRenderer.IsSupported)
        {
            System.Windows.Forms.VisualStyles.ComboBoxState state;
            if (enabled)
                state = IsOpen() ? System.Windows.Forms.VisualStyles.ComboBoxState.Pressed : System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
            else
                state = System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
            System.Windows.Forms.ComboBoxRenderer.DrawDropDownButton(graphics, buttonBounds, state);
        }
        else
        {
            System.Windows.Forms.ButtonState buttonState;
            if (enabled)
                buttonState = IsOpen() ? System.Windows.Forms.ButtonState.Pushed : System.Windows.Forms.ButtonState.Normal;
            else
                buttonState = System.Windows.Forms.ButtonState.Inactive;
            System.Windows.Forms.ControlPaint.DrawComboButton(graphics, buttonBounds, buttonState);
        }
        SpreadsheetUiHelpers.DrawThemedBorder(graphics, clientRectangle, false);
        System.Drawing.Rectangle pickerBounds = contentBounds;
        // Shrinks the content area by one pixel per side; for example, a 76 by 12 area at (4,4)
        // becomes 74 by 10 at (5,5).
        pickerBounds.Inflate(-1, -1);
        DrawPicker(graphics, pickerBounds, enabled);
        if (enabled)
        {
            if (Focused || IsOpen())
            {
                System.Drawing.Rectangle focusRect = contentBounds;
                // The focus rectangle is grown one pixel per side, so it lies just outside the
                // content area.
                focusRect.Inflate(1, 1);
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(graphics, focusRect);
            }
        }
    }

    protected virtual void DrawPicker(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool enabled)
    {
        TItem item = GetValue();
        // When there is no value, nothing is drawn over the filled background.
        if (item != null)
            item.__n379a9e24acb4c9dc6867bb06(graphics, bounds, true, enabled);
    }

    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
    {
    }

    private bool IsOpen()
    {
        return open;
    }

    private void SetOpen(bool value)
    {
        // Acts only on an actual change. On closing it clears canOpen and calls the picker's ᜉ
        // before repainting.
        if (open != value)
        {
            open = value;
            if (!open)
            {
                canOpen = false;
                GetPicker().ᜉ();
            }
            Invalidate();
        }
    }

    private void SetDropDownOpen(bool value)
    {
        if (IsOpen() != value)
        {
            if (value)
                dropDown.Show(this, new System.Drawing.Point(0, Height), System.Windows.Forms.ToolStripDropDownDirection.BelowRight);
            else
                dropDown.Hide();
        }
    }

    /// <summary>
    /// Worked example with width 100, margin 2 and a 16 by 16 button: the button is at (82,2); the
    /// content area is at (4,4) with width 82-2-4=76 and height 18-2-4=12.
    /// </summary>
    private void UpdateLayout()
    {
        int padding = SpreadsheetUiHelpers.DefaultPickerMargin;
        buttonBounds.X = ClientRectangle.Right - ButtonWidth - padding;
        buttonBounds.Y = padding;
        buttonBounds.Width = ButtonWidth;
        buttonBounds.Height = ButtonHeight;
        contentBounds.X = padding * 2;
        contentBounds.Y = buttonBounds.Y + padding;
        contentBounds.Width = buttonBounds.X - padding - contentBounds.X;
        contentBounds.Height = buttonBounds.Bottom - padding - contentBounds.Y;
    }

    private void OnPickerMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // Casting to object forces a reference comparison. The drop-down closes when ᜂ for the
        // click point returns the same object as the current value.
        if ((object)GetPicker().ᜂ(e.X, e.Y) == (object)GetPickerValue())
            SetDropDownOpen(false);
    }

    private void OnPickerChanged(object sender, System.EventArgs e)
    {
        // Closes the drop-down before notifying handlers, then repaints so the new value is drawn.
        SetDropDownOpen(false);
        RaiseSelectionChanged();
        Invalidate();
    }

    protected virtual void OnSelectionChanged(System.EventArgs e)
    {
        // There may be no subscribers, in which case the event is null and nothing is raised.
        if (SelectionChanged != null)
            SelectionChanged(this, e);
    }

    private void RaiseSelectionChanged()
    {
        OnSelectionChanged(System.EventArgs.Empty);
    }

    /// <summary>
    /// Reports its opening and closing to the owner and passes keys to the owner's picker.
    /// </summary>
    private class PickerDropDown : System.Windows.Forms.ToolStripDropDown
    {
        DropDownPicker<TItem> owner;

        internal PickerDropDown(DropDownPicker<TItem> owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Makes Tab and the arrow keys reach OnKeyDown instead of being used for ToolStrip
        /// navigation.
        /// </summary>
        protected override bool IsInputKey(System.Windows.Forms.Keys key)
        {
            switch (key & System.Windows.Forms.Keys.KeyCode)
            {
                case System.Windows.Forms.Keys.Tab:
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(key);
            }
        }

        private ChangeNotifier<TItem> GetOwnerPicker()
        {
            return owner.GetPicker();
        }

        private void CloseDropDown(bool value)
        {
            // Always hides the drop-down, whatever the argument.
            owner.SetDropDownOpen(false);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // The picker sees the key first. Only a key the picker leaves unhandled gets the
            // handling below.
            GetOwnerPicker().ᜀ(e);
            if (!e.Handled)
            {
                System.Windows.Forms.Keys keyCode = e.KeyCode;
                // Tab and arrows are swallowed; Return and Space close the drop-down; PageUp,
                // PageDown, Home, End and all other keys end with Handled false.
                e.Handled = true;
                switch (keyCode)
                {
                    case System.Windows.Forms.Keys.Tab:
                    case System.Windows.Forms.Keys.Left:
                    case System.Windows.Forms.Keys.Up:
                    case System.Windows.Forms.Keys.Right:
                    case System.Windows.Forms.Keys.Down:
                        return;
                    case System.Windows.Forms.Keys.Prior:
                    case System.Windows.Forms.Keys.Next:
                    case System.Windows.Forms.Keys.End:
                    case System.Windows.Forms.Keys.Home:
                        break;
                    case System.Windows.Forms.Keys.Return:
                    case System.Windows.Forms.Keys.Space:
                        CloseDropDown(false);
                        return;
                }
                e.Handled = false;
            }
        }

        protected override void OnClosed(System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            // This is the only path that sets the owner's open flag to false, however the
            // drop-down was closed.
            owner.SetOpen(false);
        }

        protected override void OnOpened(System.EventArgs e)
        {
            base.OnOpened(e);
            owner.SetOpen(true);
        }
    }
}

/// <summary>
/// A WorksheetDropDownControl bound to one shape, whose drop-down shows a list placed right below
/// the control.
/// </summary>
internal class ShapeDropDownPicker : WorksheetDropDownControl
{
    ShapeDropDown dropDown;
    SpreadsheetGear.Shapes.IShape shape;

    internal ShapeDropDownPicker(SpreadsheetGear.Shapes.IShape shape) : base(shape.Sheet)
    {
        this.shape = shape;
    }

    protected override System.Windows.Forms.ToolStripDropDown CreateDropDown()
    {
        // Keeps the instance so GetContent can reach the list control; GetContent needs this to
        // have run first.
        return dropDown = new ShapeDropDown(this);
    }

    internal WorksheetDropDownControl.ListDropDown.DropDownListBox GetContent()
    {
        return dropDown.ListControl();
    }

    protected override bool IsDropDownAllowed()
    {
        // The drop-down is allowed only when CommandHost().ᜡ() is false.
        return !CommandHost().ᜡ();
    }

    protected override void OpenDropDown()
    {
        // The x offset is Width minus GetContent().afs(); for example, a Width of 120 and a result
        // of 80 give x = 40. With y = Height, the drop-down's top edge sits at the control's
        // bottom edge.
        int x = Width - GetContent().afs();
        int y = Height;
        GetContent().ᜂ();
        DropDown().Show(this, new System.Drawing.Point(x, y), System.Windows.Forms.ToolStripDropDownDirection.BelowRight);
    }

    /// <summary>
    /// Adds nothing to ListDropDown; its constructor only passes the owner on.
    /// </summary>
    internal class ShapeDropDown : WorksheetDropDownControl.ListDropDown
    {
        internal ShapeDropDown(WorksheetDropDownControl owner) : base(owner)
        {
        }
    }
}
