/*
 * A combo-box-style control that paints the current picker item beside a drop-down button, and
 * opens a ToolStripDropDown hosting a picker that the subclass supplies through CreatePicker.
 * Return, Up, Down or a mouse press opens the popup below the control. A selection change in the
 * picker closes it, raises Selected and repaints. The open state in dropDownOpen changes only when
 * the host reports it opened or closed, while SetDropDown merely shows or hides the host.
 * ignoreNextMouseDown decides whether a mouse press opens the popup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal abstract class DropDownPicker<T> : Control where T : PickerItemBase
{
    /// <summary>
    /// Called from the base constructor, so an override runs before the subclass constructor body
    /// and cannot rely on state that body assigns.
    /// </summary>
    internal abstract AutoShapePickerBase<T> CreatePicker();
    private System.ComponentModel.IContainer components;
    private AutoShapePickerBase<T> enumPicker;
    private DropDownHost dropDown;
    /// <summary>
    /// When true, a mouse press opens the drop-down; it becomes false only when the popup closes
    /// and is set back to true on mouse enter or mouse up.
    /// </summary>
    private bool ignoreNextMouseDown;
    /// <summary>
    /// Mirrors whether the host is shown, set only through SetDropDownOpen from the host's OnOpened
    /// and OnClosed.
    /// </summary>
    private bool dropDownOpen;

    private static readonly int DefaultWidth = SpreadsheetUiHelpers.DefaultControlWidth;
    private static readonly int DefaultHeight = SpreadsheetUiHelpers.DefaultControlHeight;
    /// <summary>
    /// Width and height are equal, so the button is a square inset by the margin on both sides of
    /// the control height.
    /// </summary>
    private static readonly int PickerWidth = SpreadsheetUiHelpers.DefaultControlHeight - SpreadsheetUiHelpers.DefaultPickerMargin * 2;
    /// <summary>
    /// Empty until CalcRects runs from InitLayout or OnResize.
    /// </summary>
    private Rectangle PickerRect = Rectangle.Empty;
    private static readonly int PickerHeight = SpreadsheetUiHelpers.DefaultControlHeight - SpreadsheetUiHelpers.DefaultPickerMargin * 2;
    private Rectangle ItemRect = Rectangle.Empty;

    public DropDownPicker()
    {
        components = new System.ComponentModel.Container();
        dropDownOpen = false;
        ignoreNextMouseDown = true;

        enumPicker = CreatePicker();
        // Registering the picker in components makes Dispose release it with the control.
        components.Add(enumPicker);
        enumPicker.SetPopupHost(this);
        enumPicker.AddSelectionChangedHandler(new EventHandler(OnPickerSelectionChanged));
        // Lets a click on the item that is already selected close the popup, as handled by
        // OnPickerClick.
        enumPicker.MouseDown += new MouseEventHandler(OnPickerClick);

        dropDown = new DropDownHost(this);
        dropDown.BackColor = ProfessionalColors.ToolStripDropDownBackground;
        dropDown.Items.Add(new ToolStripControlHost(enumPicker));

        DoubleBuffered = true;
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.ResizeRedraw, true);
        // Together with SetBoundsCore this keeps the height at DefaultHeight.
        SetStyle(ControlStyles.FixedHeight, true);
    }

    public event EventHandler Selected;

    internal AutoShapePickerBase<T> Picker
    {
        get { return enumPicker; }
    }

    internal void RefreshPicker()
    {
        Picker.DeselectAll();
    }

    internal virtual T CurrentItem
    {
        get { return PickerSelection; }
    }

    internal bool PickerHasSelection
    {
        get { return Picker.HasSelectedItem(); }
    }

    internal int PickerIndex
    {
        get { return Picker.GetSelectedIndex(); }
    }

    internal T PickerSelection
    {
        get { return Picker.GetSelectedItem(); }
    }

    protected override Size DefaultSize
    {
        get { return new Size(DefaultWidth, DefaultHeight); }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        // Any requested height is replaced, so a request of 200 by 50 yields 200 by DefaultHeight.
        base.SetBoundsCore(x, y, width, DefaultHeight, specified);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);
        // OnPaint draws enabled, focused and disabled states differently, so each change repaints.
        Invalidate();
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        Invalidate();
    }

    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
        Invalidate();
    }

    protected override void InitLayout()
    {
        base.InitLayout();
        // CalcRects depends on ClientRectangle.Right, so it must rerun whenever the size changes.
        CalcRects();
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        CalcRects();
    }

    /// <summary>
    /// Marking these keys as input keys routes them to OnKeyDown instead of dialog navigation.
    /// </summary>
    protected override bool IsInputKey(Keys key)
    {
        switch (key & Keys.KeyCode)
        {
            case Keys.Return:
            case Keys.Up:
            case Keys.Down:
                return true;
        }
        return base.IsInputKey(key);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (Enabled)
        {
            // Assumed handled, then reset to false in the default branch so other keys continue
            // normally.
            e.Handled = true;
            switch (e.KeyCode)
            {
                case Keys.Return:
                case Keys.Up:
                case Keys.Down:
                    SetDropDown(true);
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }
        else
            e.Handled = false;
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        ignoreNextMouseDown = true;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (Enabled)
        {
            Focus();
            // If the popup has just closed, the flag is false and the press only focuses the
            // control instead of reopening it.
            if (ignoreNextMouseDown) SetDropDown(true);
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        ignoreNextMouseDown = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        bool enabled = Enabled;
        Graphics g = e.Graphics;
        Rectangle r = ClientRectangle;

        // OnPaintBackground is empty, so this fill is what clears the client area.
        g.FillRectangle(enabled ? SystemBrushes.Window : SystemBrushes.Control, r);

        if (ComboBoxRenderer.IsSupported)
        {
            System.Windows.Forms.VisualStyles.ComboBoxState state;
            if (enabled)
                state = DropDownOpen ? System.Windows.Forms.VisualStyles.ComboBoxState.Pressed : System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
            else
                state = System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
            ComboBoxRenderer.DrawDropDownButton(g, PickerRect, state);
        }
        else
        {
            ButtonState state;
            if (enabled)
                state = DropDownOpen ? ButtonState.Pushed : ButtonState.Normal;
            else
                state = ButtonState.Inactive;
            ControlPaint.DrawComboButton(g, PickerRect, state);
        }
        SpreadsheetUiHelpers.DrawThemedBorder(g, r, false);
        Rectangle itemRect = ItemRect;
        // Shrinks by one pixel on each side, e.g. 95 by 13 becomes 93 by 11, keeping the shape off
        // the focus rectangle.
        itemRect.Inflate(-1, -1);
        DrawCurrentItem(g, itemRect, enabled);

        if (enabled && (Focused || DropDownOpen))
        {
            // The focus rectangle sits one pixel outside ItemRect, around the inset item drawing.
            Rectangle rfocus = ItemRect;
            rfocus.Inflate(1, 1);
            ControlPaint.DrawFocusRectangle(g, rfocus);
        }
    }

    protected virtual void DrawCurrentItem(Graphics g, Rectangle r, bool enabled)
    {
        T selected = CurrentItem;
        // With no selection nothing is drawn, leaving only the background fill.
        if (null != selected) selected.DrawShape(g, r, true, enabled);
    }

    protected override void OnPaintBackground(PaintEventArgs pe)
    {
    }

    private bool DropDownOpen
    {
        get { return dropDownOpen; }
    }

    private void SetDropDownOpen(bool open)
    {
        // Repeated calls with the same value do nothing and cause no repaint.
        if (dropDownOpen != open)
        {
            dropDownOpen = open;
            if (!dropDownOpen)
            {
                // Disarms mouse-down opening so a press that dismissed the popup does not reopen
                // it; mouse up or enter rearms it.
                ignoreNextMouseDown = false;
                Picker.ClearSelection();
            }
            Invalidate();
        }
    }

    private void SetDropDown(bool open)
    {
        // DropDownOpen changes only after the host raises Opened or Closed, so a second call
        // before that is ignored.
        if (DropDownOpen != open)
        {
            if (open)
                dropDown.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
            else
                dropDown.Hide();
        }
    }

    /// <summary>
    /// Example with margin 2, DefaultControlHeight 21 and client width 120: PickerRect is (101, 2,
    /// 17, 17) and ItemRect is (4, 4, 95, 13), since 101 - 2 - 4 = 95 and 19 - 2 - 4 = 13.
    /// </summary>
    private void CalcRects()
    {
        int margin = SpreadsheetUiHelpers.DefaultPickerMargin;
        PickerRect.X = ClientRectangle.Right - PickerWidth - margin;
        PickerRect.Y = margin;
        PickerRect.Width = PickerWidth;
        PickerRect.Height = PickerHeight;
        ItemRect.X = margin * 2;
        ItemRect.Y = PickerRect.Y + margin;
        ItemRect.Width = PickerRect.X - margin - ItemRect.X;
        ItemRect.Height = PickerRect.Bottom - margin - ItemRect.Y;
    }

    private void OnPickerClick(object sender, MouseEventArgs e)
    {
        // Only a hit on the currently selected item closes the popup here; other clicks are left
        // to the picker.
        if (Picker.HitTest(e.X, e.Y) == PickerSelection)
            SetDropDown(false);
    }

    private void OnPickerSelectionChanged(object sender, EventArgs e)
    {
        // The popup is closed before Selected is raised, so handlers run with the drop-down
        // already hidden.
        SetDropDown(false);
        OnSelected();
        Invalidate();
    }

    protected virtual void OnSelected(EventArgs e)
    {
        if (null != Selected)
            Selected(this, e);
    }

    private void OnSelected()
    {
        OnSelected(EventArgs.Empty);
    }

    /// <summary>
    /// Popup container that forwards keys to the picker and reports its opened and closed state
    /// back to the owning control.
    /// </summary>
    private class DropDownHost : ToolStripDropDown
    {
        private DropDownPicker<T> picker;

        internal DropDownHost(DropDownPicker<T> picker)
        {
            this.picker = picker;
        }

        /// <summary>
        /// Treating Tab and the arrows as input keys keeps them inside the popup for picker
        /// navigation.
        /// </summary>
        protected override bool IsInputKey(Keys key)
        {
            switch (key & Keys.KeyCode)
            {
                case Keys.Tab:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(key);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The picker sees each key first; of what it leaves unhandled, navigation keys are
            // swallowed, Return and Space close the popup, and any other key passes on.
            Picker.ProcessKeyEvent(e);
            if (!e.Handled)
            {
                Keys key = e.KeyCode;
                e.Handled = true;
                switch (key)
                {
                    case Keys.Tab:
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                        break;
                    case Keys.Return:
                    case Keys.Space:
                        SetDropDownOpen(false);
                        break;
                    default:
                        e.Handled = false;
                        break;
                }
            }
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            // Closing by any route, including clicking outside, resets the owner's open state and
            // selection.
            picker.SetDropDownOpen(false);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            picker.SetDropDownOpen(true);
        }

        private AutoShapePickerBase<T> Picker
        {
            get { return picker.Picker; }
        }

        /// <summary>
        /// Ignores its argument and hides the host through the owner; the call inside OnKeyDown
        /// resolves to this method, not the owner's one.
        /// </summary>
        void SetDropDownOpen(bool pickerDropDownOpen)
        {
            picker.SetDropDown(false);
        }
    };
}
