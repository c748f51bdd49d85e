/// <summary>
/// Shows each form-control shape on a sheet as a live Windows Forms control inside the workbook
/// view. Create picks a subclass from the shape's form-control type, and for drop-downs from its
/// special kind; CreateFromControl instead wraps a control that the session already supplies.
/// AttachControls nests the control in a ShapeWrapper added to the view, ApplyBounds and
/// LayoutControls clip that wrapper to the visible pane, and UpdateState pushes text, font, colour
/// and list or range data from the shape into the control. In the other direction, control events
/// write values back with SetValue and raise shape actions through FireAction, while a
/// notifyChanges flag in several subclasses keeps refresh-driven changes from being written back.
/// ReleaseResources detaches and disposes the control and its wrapper.
/// </summary>
internal abstract class FormControlShape : ShapeBase2
{
    // Fields.
    private ShapeWrapper wrapper;

    // Constructors.
    internal FormControlShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
        : base(tool, command, index)
    {
        // The wrapper exists from construction, so AttachControls and LayoutControls always have a
        // parent for the control; LayoutControls uses it to cut the control down to the part of
        // the shape inside the visible pane.
        wrapper = new ShapeWrapper();
    }

    // Methods.
    [System.Runtime.CompilerServices.SpecialName]
    internal abstract System.Windows.Forms.Control ShapeControl();
    /// <summary>
    /// Returns null, meaning no wrapped control, when there is no tool, when the shape has a
    /// special kind, when the UI manager is not the Windows Forms one, or when the session returns
    /// no control for the shape.
    /// </summary>
    internal static FormControlShape CreateFromControl(ShapeToolBase tool, ShapeBase.ShapeCommand command, SpreadsheetGear.Shapes.IShape shape, int index)
    {
        // Shapes with a special kind, such as auto-filter and validation drop-downs, never take
        // this path; Create builds dedicated subclasses for them.
        if ((tool != null) && (!AutoShapeGeometry.HasSpecialKind(shape)))
        {
            if ((object)tool.GetSession().GetUIManager() is SpreadsheetGear.Windows.Forms.UIManager)
            {
                // GetControl is only called once the UI manager is known to be the Windows Forms
                // one, and its result is cast straight to a Windows Forms Control.
                System.Windows.Forms.Control control = (System.Windows.Forms.Control)tool.GetSession().GetControl(shape);
                if (control != null)
                {
                    return new ExistingControlShape(tool, command, control, index);
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Maps the shape's FormControlType to one subclass per type and returns null for any type not
    /// listed. Only DropDown branches further: AutoFilter gives ToolStripDropDownShape,
    /// DataValidation gives ListDropDownShape, and anything else gives ComboBoxShape.
    /// </summary>
    internal static FormControlShape Create(ShapeToolBase tool, ShapeBase.ShapeCommand command, SpreadsheetGear.Shapes.IShape shape, int index)
    {
        switch (shape.FormControlType)
        {
            case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
                return new ButtonShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.CheckBox:
                return new CheckBoxShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.DropDown:
                if (AutoShapeGeometry.HasSpecialKind(shape))
                {
                    // A special kind that matches neither case falls out of this switch and is
                    // built as an ordinary combo box below.
                    switch (AutoShapeGeometry.GetShapeObject(shape))
                    {
                        case DrawingObject.ComboBoxKind.AutoFilter:
                            return new ToolStripDropDownShape(tool, command, index);

                        case DrawingObject.ComboBoxKind.DataValidation:
                            return new ListDropDownShape(tool, command, index);
                    }
                }
                return new ComboBoxShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.GroupBox:
                return new GroupBoxShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.Label:
                return new LabelShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.ListBox:
                return new ListBoxShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.OptionButton:
                return new OptionButtonShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
                return new ScrollBarShape(tool, command, index);

            case SpreadsheetGear.Shapes.FormControlType.Spinner:
                return new SpinnerShape(tool, command, index);
        }
        // Reached for any form-control type without a case above.
        return null;
    }
    /// <summary>
    /// The control that receives the font in ApplyProperties. It defaults to ShapeControl;
    /// ListDropDownShape returns its item list instead, so the list text picks up the shape's font
    /// while the button does not.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual System.Windows.Forms.Control DisplayControl()
    {
        return ShapeControl();
    }
    /// <summary>
    /// A result of -1 means no preference: LayoutControls then makes the control one pixel taller
    /// than the shape. Combo boxes and spinners return the control's own preferred height, and the
    /// drop-down buttons return their square button size.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual int PreferredHeight()
    {
        return -1;
    }
    /// <summary>
    /// A result of -1 means no preference, and LayoutControls uses the shape width plus one pixel.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual int PreferredWidth()
    {
        return -1;
    }
    /// <summary>
    /// Sets the same cursor on the control and on the wrapper, so the pointer looks the same over
    /// the control and over any wrapper area around it. Each property is assigned only when it
    /// differs from the current cursor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void ApplyCursor(StateCommand state)
    {
        // The state is cast directly to CursorKind, so both enums must keep matching numeric
        // values.
        System.Windows.Forms.Cursor cursor = SpreadsheetUiHelpers.GetCursorForKind((CursorKind)state);
        if (ShapeControl().Cursor != cursor)
        {
            ShapeControl().Cursor = cursor;
        }
        if (this.Wrapper().Cursor != cursor)
        {
            this.Wrapper().Cursor = cursor;
        }
    }
    /// <summary>
    /// Read by OnControlMouseWheel: while this returns true, wheel events stay with the control
    /// instead of scrolling the view. ComboBoxShape reports whether its list is dropped, and
    /// ListBoxShape always returns true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual bool IsDropDownOpen()
    {
        return false;
    }
    /// <summary>
    /// The control and wrapper are unhooked from their parents only while attached, then both are
    /// disposed. For ExistingControlShape this disposes the control the session supplied. The base
    /// class releases its resources last.
    /// </summary>
    internal override void ReleaseResources()
    {
        if (this.Wrapper() != null)
        {
            if (this.IsAttached())
            {
                this.Wrapper().Controls.Remove(ShapeControl());
                this.View().Controls.Remove(this.Wrapper());
            }
            ShapeControl().Dispose();
            this.Wrapper().Dispose();
            // Clearing the field makes the null check above skip this block on any later call, so
            // nothing is disposed twice.
            wrapper = null;
        }
        base.ReleaseResources();
    }
    /// <summary>
    /// Nothing is raised while the shape is suppressed or detached. BeginAction and EndAction
    /// bracket the view's event, and the finally block makes sure EndAction runs even if a handler
    /// throws.
    /// </summary>
    internal virtual void FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType actionType)
    {
        if ((!this.IsSuppressed()) && this.IsAttached())
        {
            this.BeginAction();
            try
            {
                this.View().FireShapeAction(this.Shape(), actionType, ShapeControl());
            }
            finally
            {
                this.EndAction();
            }
        }
    }
    /// <summary>
    /// The base class decides whether the shape is attached, so it must run first. Subclasses that
    /// build their control in AttachControls create it before calling this method, because the
    /// control is added to the wrapper here.
    /// </summary>
    internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
    {
        base.AttachControls(shape);
        if (this.IsAttached())
        {
            this.Wrapper().Controls.Add(ShapeControl());
            // Not tab stops: the view keeps the focus when it hands it on to a child (on a click
            // or when the cell editor goes); the control takes it when it is clicked itself.
            this.Wrapper().TabStop = false;
            ShapeControl().TabStop = false;
            // Adds the wrapper rather than the bare control, so the view only ever sees the
            // clipped wrapper.
            this.View().Controls.Add(this.Wrapper());
            // Index 0 moves the wrapper to the front of the view's z-order, above the view's other
            // child controls.
            this.View().Controls.SetChildIndex(this.Wrapper(), 0);

            // The same handlers are attached to both the control and the wrapper, so a press on
            // the wrapper's margin behaves like a press on the control.
            ShapeControl().MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
            ShapeControl().MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
            ShapeControl().MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseUp);
            ShapeControl().MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseWheel);

            this.Wrapper().MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseDown);
            this.Wrapper().MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseMove);
            this.Wrapper().MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseUp);
            this.Wrapper().MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnControlMouseWheel);
        }
    }
    /// <summary>
    /// Adds nothing to the base class. Subclasses extend it and use DisplayFlags.Flag1 and Flag0 to
    /// decide what to refresh.
    /// </summary>
    internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
    {
        base.UpdateState(renderer, flags);
    }
    internal override void OnUpdateStarted(ShapeRenderer renderer)
    {
    }
    internal override void OnUpdateEnded(ShapeRenderer renderer)
    {
    }
    /// <summary>
    /// The base class stores the new bounds first, and LayoutControls then reads them back through
    /// ShapeLeft, ShapeTop, ShapeWidth and ShapeHeight.
    /// </summary>
    internal override void ApplyBounds(CellBounds bounds)
    {
        base.ApplyBounds(bounds);
        LayoutControls();
    }
    /// <summary>
    /// Example: pane 100..400 by 50..300 and a shape at (80,60) of size 120x20 with no preferences.
    /// The wrapper goes at (100,60) with size 101x21, and the 121x21 control sits inside it at
    /// (-20,0), so its left 20 pixels, which are outside the pane, are hidden.
    /// </summary>
    internal virtual void LayoutControls()
    {
        CellBounds loc = Layout().VisibleBounds();
        int left = loc.Left();
        int top = loc.Top();
        int right = loc.Right();
        int bottom = loc.Bottom();

        // Despite their names, width and height hold the wrapper's left and top: the shape's edge,
        // pushed inward to the pane edge when the shape starts outside the pane.
        int width = System.Math.Max(left, this.ShapeLeft());
        int height = System.Math.Max(top, this.ShapeTop());

        int pref_width = this.PreferredWidth();
        // The width is 0 for a shape of zero or negative width. Otherwise it is the preferred
        // width, or the shape width plus one pixel when the preferred width is -1. The height
        // below follows the same rule.
        int ctrl_width = (this.ShapeWidth() > 0) ? (pref_width == -1) ? (this.ShapeWidth() + 1) : pref_width : 0;
        // The wrapper's right edge is the control's right edge, cut back to the pane's right edge.
        int max_right = System.Math.Min(right, this.ShapeLeft() + ctrl_width);

        int pref_height = this.PreferredHeight();
        int ctrl_height = (this.ShapeHeight() > 0) ? (pref_height == -1) ? (this.ShapeHeight() + 1) : pref_height : 0;
        int max_bottom = System.Math.Min(bottom, this.ShapeTop() + ctrl_height);

        int shape_width = max_right - width;
        int shape_height = max_bottom - height;

        // dx and dy are zero or negative. They shift the control left or up inside the wrapper by
        // the amount the shape starts before the pane.
        int dx = System.Math.Min(0, this.ShapeLeft() - left);
        int dy = System.Math.Min(0, this.ShapeTop() - top);

        // The control is placed in wrapper coordinates and the wrapper in view coordinates.
        ShapeControl().SetBounds(dx, dy, ctrl_width, ctrl_height);
        this.Wrapper().SetBounds(width, height, shape_width, shape_height);
    }
    /// <summary>
    /// Copies the shape's text characters into the control. Each flag is independent: text and
    /// foreground colour go to ShapeControl, and the font goes to DisplayControl.
    /// </summary>
    protected void ApplyProperties(bool applyText, bool applyFont, bool applyColor)
    {
        SpreadsheetGear.ICharacters characters = this.Shape().TextFrame.Characters;
        if (applyText)
        {
            ShapeControl().Text = characters.Text;
        }
        if (applyFont)
        {
            // The font is cloned, so the control holds its own Font instance rather than the one
            // the painter of the pane returns.
            FontSpec fontSpec = ((TextCharacters)characters).GetFontSpec();
            // The cast assumes the layout's metrics object is a GdiPainter; any other type would
            // make it throw InvalidCastException.
            GdiPainter painter = (GdiPainter)this.Layout().GetMetrics();
            System.Drawing.Font font = (System.Drawing.Font)painter.GetFont(fontSpec).Clone();
            DisplayControl().Font = font;
        }
        if (applyColor)
        {
            SpreadsheetGear.IFont textFont = characters.Font;
            // The colour comes from the font's colour through ColorIndexes, converted to a
            // System.Drawing colour.
            ShapeControl().ForeColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.GetFontColor(textFont));
        }
    }
    /// <summary>
    /// Returns at once when CommitPending reports false. When no tracking is in progress, presses
    /// in design mode and right-button presses in run mode go to the view, with capture and focus,
    /// so the view handles selection and context menus. Left presses in run mode stay with the
    /// control.
    /// </summary>
    private void OnControlMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (!this.CommitPending())
        {
            return;
        }
        if (!this.IsTracking())
        {
            if (this.IsDesignMode() || (e.Button == System.Windows.Forms.MouseButtons.Right))
            {
                // Example: a press at (5,3) on a shape whose left and top are (80,60) reaches the
                // view as (85,63).
                e = this.ToViewCoordinates(e);
                // With capture on the view, the following mouse moves and the button release go to
                // the view rather than back to this control.
                this.View().Capture = true;
                this.View().HandleMouseDown(e);
                this.View().Focus();
            }
        }
    }
    private void OnControlMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // Each move over the control or its wrapper calls TrackMouse, whatever the button state.
        this.TrackMouse();
    }
    private void OnControlMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
    }
    /// <summary>
    /// Wheel events scroll the view unless the control reports an open list that should scroll
    /// itself.
    /// </summary>
    private void OnControlMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (!this.IsDropDownOpen())
        {
            this.View().HandleMouseWheel(e);
        }
    }
    /// <summary>
    /// Only the position changes; the button, click count and wheel delta are copied unchanged.
    /// </summary>
    private System.Windows.Forms.MouseEventArgs ToViewCoordinates(System.Windows.Forms.MouseEventArgs e)
    {
        int x = e.X + this.ShapeLeft();
        int y = e.Y + this.ShapeTop();
        return new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);
    }
    /// <summary>
    /// Holds the value set in the constructor until ReleaseResources sets it to null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private System.Windows.Forms.Control Wrapper()
    {
        return this.wrapper;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private SpreadsheetGear.Windows.Forms.WorkbookView View()
    {
        // Cast to WorkbookView because View is used for Windows Forms members such as Controls,
        // Capture and Focus.
        return (SpreadsheetGear.Windows.Forms.WorkbookView)this.GetView();
    }
    /// <summary>
    /// Hands focus back to the view after a click or a closed drop-down, but only when the shape is
    /// attached, not suppressed, and its control currently has focus, so focus is never taken from
    /// elsewhere.
    /// </summary>
    private void RestoreFocus()
    {
        if ((!this.IsSuppressed()) && this.IsAttached() && ShapeControl().Focused)
        {
            this.View().Focus();
        }
    }

    /// <summary>
    /// A plain Control with no behaviour of its own; it serves only as the clipping parent that
    /// LayoutControls sizes.
    /// </summary>
    internal class ShapeWrapper : System.Windows.Forms.Control
    {
        // Methods.
        public ShapeWrapper()
        {
        }
    }
    /// <summary>
    /// Auto-filter drop-down. A FilterButton is shown as a square button in the anchor's
    /// bottom-right corner; refreshes go to the filter context, and focus returns to the view when
    /// its menu closes.
    /// </summary>
    internal class ToolStripDropDownShape : FormControlShape
    {
        // Fields.
        private FilterButton filterButton;
        /// <summary>
        /// Set through ComputeBounds in ApplyBounds and returned as both preferred width and
        /// preferred height, so the control is square.
        /// </summary>
        private int buttonSize;

        // Constructors.
        internal ToolStripDropDownShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal FilterButton DropDownHost()
        {
            return this.filterButton;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal AutoFilterData DropDownLayout()
        {
            // The filter data is reached through the button's Context.
            return this.DropDownHost().Context;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.filterButton;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override int PreferredHeight()
        {
            return this.buttonSize;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override int PreferredWidth()
        {
            return this.buttonSize;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsFixedSize()
        {
            return false;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            // Built here rather than in the constructor because FilterButton needs the shape, and
            // it must exist before base.AttachControls adds ShapeControl to the wrapper.
            this.filterButton = new FilterButton(shape);
            this.filterButton.DropDownMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
            base.AttachControls(shape);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            // Flag0 refreshes the filter data and Flag1 repaints the button; both can be set in
            // one call.
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.RefreshFilter();
            }
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.filterButton.Invalidate();
            }
        }
        private void RefreshFilter()
        {
            // UpdateState can run before AttachControls has created the button, so the null check
            // keeps that call from failing.
            if (this.filterButton != null)
            {
                this.DropDownLayout().Refresh();
            }
        }
        /// <summary>
        /// The incoming bounds are ignored and replaced with a square computed from ComputeBounds.
        /// Example: anchor 100..180 by 40..60 with buttonSize 16 gives left max(100,163)=163 and
        /// top max(40,43)=43. A cell narrower than the button clamps left to the cell's left.
        /// </summary>
        internal override void ApplyBounds(CellBounds bounds)
        {
            CellBounds anchor = this.ComputeBounds(out this.buttonSize);
            int width = this.buttonSize;
            int height = this.buttonSize;
            int left = System.Math.Max(anchor.Left(), anchor.Right() - width - 1);
            int top = System.Math.Max(anchor.Top(), anchor.Bottom() - height - 1);
            base.ApplyBounds(new CellBounds(left, top, width, height));
        }
        private void OnDropDownClosed(object sender, System.EventArgs e)
        {
            base.RestoreFocus();
        }
    }
    /// <summary>
    /// Push button that raises a Click action and then gives focus back to the view.
    /// </summary>
    internal class ButtonShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.Button button;

        // Constructors.
        internal ButtonShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.button = new System.Windows.Forms.Button();
            // AutoSize is off so that LayoutControls alone sets the size; the same applies to the
            // other controls below.
            this.button.AutoSize = false;
            this.button.BackColor = System.Drawing.SystemColors.Control;
            this.button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button.Click += new System.EventHandler(this.OnClick);
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.button;
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            // On Flag1, the button takes the shape's text, font and colour, and its alignment from
            // the shape's text frame.
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(true, true, true);
                this.button.TextAlign = this.GetContentAlignment(this.GetTextFrame());
            }
        }
        /// <summary>
        /// Maps a 3x3 grid: Top and Bottom pick the first and last rows, and any other vertical
        /// value gives the middle row. Left and Right pick the columns, and any other horizontal
        /// value is centred. Example: Bottom with Right gives BottomRight, and Top with Center
        /// gives TopCenter.
        /// </summary>
        private System.Drawing.ContentAlignment GetContentAlignment(SpreadsheetGear.Shapes.ITextFrame textFrame)
        {
            SpreadsheetGear.HAlign horizontal = textFrame.HorizontalAlignment;
            switch (textFrame.VerticalAlignment)
            {
                case SpreadsheetGear.VAlign.Top:
                {
                    switch (horizontal)
                    {
                        case SpreadsheetGear.HAlign.Left:
                            return System.Drawing.ContentAlignment.TopLeft;

                        case SpreadsheetGear.HAlign.Right:
                            return System.Drawing.ContentAlignment.TopRight;
                    }
                    return System.Drawing.ContentAlignment.TopCenter;
                }
                case SpreadsheetGear.VAlign.Bottom:
                {
                    switch (horizontal)
                    {
                        case SpreadsheetGear.HAlign.Left:
                            return System.Drawing.ContentAlignment.BottomLeft;

                        case SpreadsheetGear.HAlign.Right:
                            return System.Drawing.ContentAlignment.BottomRight;
                    }
                    return System.Drawing.ContentAlignment.BottomCenter;
                }
            }
            switch (horizontal)
            {
                case SpreadsheetGear.HAlign.Left:
                    return System.Drawing.ContentAlignment.MiddleLeft;

                case SpreadsheetGear.HAlign.Right:
                    return System.Drawing.ContentAlignment.MiddleRight;
            }
            return System.Drawing.ContentAlignment.MiddleCenter;
        }
        /// <summary>
        /// The action is raised first, and focus is returned afterwards.
        /// </summary>
        private void OnClick(object sender, System.EventArgs e)
        {
            this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.Click);
            this.RestoreFocus();
        }
    }
    /// <summary>
    /// Check box whose shape value is coded 0 for unchecked, 1 for checked and 2 for indeterminate.
    /// The fill colour becomes the back colour on every update.
    /// </summary>
    internal class CheckBoxShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.CheckBox checkBox;
        /// <summary>
        /// The last state reported through a shape action. Only a change from this value raises
        /// CheckStateChanged.
        /// </summary>
        private int lastState;

        // Constructors.
        internal CheckBoxShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.checkBox = new System.Windows.Forms.CheckBox();
            this.checkBox.AutoSize = false;
            // Five pixels of left padding.
            this.checkBox.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.checkBox;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            base.AttachControls(shape);
            // Seeded from the current value before the handler is attached, so a later change back
            // to this same value raises nothing.
            this.lastState = (int)this.Value();
            this.checkBox.CheckStateChanged += new System.EventHandler(this.OnCheckStateChanged);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            // Set on every UpdateState, whatever the flags.
            this.ShapeControl().BackColor = SpreadsheetGear.Drawing.Color.GetDrawingColor(ColorIndexes.GetFillColor(this.Shape().Fill));
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(true, true, false);
            }
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateCheckState();
            }
        }
        private void UpdateCheckState()
        {
            bool isChecked;
            bool isDetermined;
            // The value is cast to int, so any fraction is dropped. 1 means checked, 2 means
            // indeterminate, and every other value, negative ones included, means unchecked.
            switch ((int)this.Value())
            {
                case 1:
                    isChecked = true;
                    isDetermined = true;
                    break;

                case 2:
                    isChecked = false;
                    isDetermined = false;
                    break;

                default:
                    isChecked = false;
                    isDetermined = true;
                    break;
            }
            SpreadsheetUiHelpers.ApplyCheckBoxState(this.checkBox, isChecked, isDetermined, true);
        }
        /// <summary>
        /// Maps CheckState back to 1, 2 or 0. There is no notifyChanges guard here, so SetValue
        /// runs on every state change, including changes made by UpdateCheckState. The action and
        /// the focus restore run only when the state differs from lastState.
        /// </summary>
        private void OnCheckStateChanged(object sender, System.EventArgs e)
        {
            int state;
            switch (this.checkBox.CheckState)
            {
                case System.Windows.Forms.CheckState.Checked:
                    state = 1;
                    break;

                case System.Windows.Forms.CheckState.Indeterminate:
                    state = 2;
                    break;

                default:
                    state = 0;
                    break;
            }
            this.SetValue(state);
            if (this.lastState != state)
            {
                this.lastState = state;
                this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.CheckStateChanged);
                base.RestoreFocus();
            }
        }
    }
    /// <summary>
    /// Wraps a control supplied by the session through CreateFromControl. It adds no event handling
    /// and no refresh of its own beyond the base class.
    /// </summary>
    internal class ExistingControlShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.Control control;

        // Constructors.
        internal ExistingControlShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, System.Windows.Forms.Control control, int index)
            : base(tool, command, index)
        {
            this.control = control;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.control;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsFixedSize()
        {
            return false;
        }
    }
    /// <summary>
    /// Data-validation drop-down. A DashStyleHost button sits just right of the anchor cell, and
    /// its item list is the DisplayControl, so the list gets the shape's font. Selection changes
    /// are written back through SetValue.
    /// </summary>
    internal class ListDropDownShape : FormControlShape
    {
        // Fields.
        private DashStyleHost dropDown;
        private int buttonSize;
        /// <summary>
        /// Starts from the control format's ListIndex when attached, and afterwards follows every
        /// selection change.
        /// </summary>
        private int lastIndex;
        /// <summary>
        /// False only while UpdateList runs, so index changes that the refresh itself causes are
        /// not written back to the shape.
        /// </summary>
        private bool notifyChanges;

        // Constructors.
        internal ListDropDownShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.notifyChanges = true;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.dropDown;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control DisplayControl()
        {
            return this.ListControl();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override int PreferredHeight()
        {
            return this.buttonSize;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override int PreferredWidth()
        {
            return this.buttonSize;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal DropDownButtonBase.ListDropDownBase.ItemListBox ListControl()
        {
            return this.dropDown.GetDropDownHost();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsFixedSize()
        {
            return false;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            // Read through DrawingContainer.ShapeImpl, so the shape passed in must be that type or
            // the cast throws.
            this.lastIndex = ((DrawingContainer.ShapeImpl)shape).InternalControlFormat.ListIndex;
            // Created here because it needs the shape, and before base.AttachControls, which adds
            // it to the wrapper.
            this.dropDown = new DashStyleHost(shape);
            this.dropDown.DropDownMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.OnDropDownClosed);
            this.dropDown.GetDropDownHost().SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            base.AttachControls(shape);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(false, true, false);
            }
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateList();
            }
        }
        /// <summary>
        /// The items are always reset, without comparing them to the current ones first. The line
        /// count is given bounds 1 and 100, so a stored 0 or 250 becomes 1 or 100. The selection is
        /// set last, so it indexes into the new items.
        /// </summary>
        private void UpdateList()
        {
            this.notifyChanges = false;
            try
            {
                DropDownButtonBase.ListDropDownBase.ItemListBox list = this.ListControl();
                list.SetItems(this.ControlFormat().List);
                int lines = this.ControlFormat().DropDownLines;
                lines = WorkbookHelpers.Clamp(1, lines, 100);
                if (list.MaxVisibleItems != lines)
                {
                    list.MaxVisibleItems = lines;
                }
                int index = this.ListIndex();
                if (list.SelectedIndex != index)
                {
                    list.SelectedIndex = index;
                }
            }
            finally
            {
                // The finally block turns notification back on even if setting items or the index
                // throws.
                this.notifyChanges = true;
            }
        }
        /// <summary>
        /// Places the square button just outside the anchor's right edge, bottom-aligned one pixel
        /// inside it. Example: anchor 100..180 by 40..60 with buttonSize 16 gives left 181 and top
        /// 43. If the button's right edge is then 197, the list's MinWidth is 97, so the open list
        /// spans cell and button.
        /// </summary>
        internal override void ApplyBounds(CellBounds bounds)
        {
            CellBounds anchor = this.ComputeBounds(out this.buttonSize);
            int width = this.buttonSize;
            int height = this.buttonSize;
            int left = anchor.Right() + 1;
            int top = System.Math.Max(anchor.Top(), anchor.Bottom() - height - 1);
            CellBounds buttonBounds = new CellBounds(left, top, width, height);
            // Clamped at 0 so MinWidth never goes negative.
            int minWidth = System.Math.Max((buttonBounds.Right() - anchor.Left()), 0);
            this.ListControl().MinWidth = minWidth;
            base.ApplyBounds(buttonBounds);
        }
        /// <summary>
        /// Opens the list and reports success without checking any state first.
        /// </summary>
        internal override bool TryOpenDropDown()
        {
            this.dropDown.SetOpen(true);
            return true;
        }
        private void OnDropDownClosed(object sender, System.EventArgs e)
        {
            base.RestoreFocus();
        }
        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The index is read before the guard, so lastIndex follows both user and refresh
            // changes, but only user changes reach SetValue.
            int index = this.ListControl().SelectedIndex;
            if (this.notifyChanges)
            {
                this.SetValue(index);
            }
            if (this.lastIndex != index)
            {
                this.lastIndex = index;
            }
        }
    }
    /// <summary>
    /// Drop-down list of fixed items with no free text entry. The items and selection come from the
    /// control format, and a SelectedIndexChanged action is raised when the index moves.
    /// </summary>
    internal class ComboBoxShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.ComboBox comboBox;
        /// <summary>
        /// True whenever the items were replaced since the list was last opened; OnDropDown then
        /// refits the list width once.
        /// </summary>
        private bool itemsChanged;
        private bool notifyChanges;
        private int lastIndex;

        // Constructors.
        internal ComboBoxShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.comboBox.AutoSize = false;
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.IntegralHeight = false;
            this.itemsChanged = true;
            this.notifyChanges = true;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.comboBox;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override int PreferredHeight()
        {
            // Uses the combo's own preferred height rather than the shape height plus one; the
            // width still follows the shape.
            return this.comboBox.PreferredHeight;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsDropDownOpen()
        {
            return this.comboBox.DroppedDown;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            base.AttachControls(shape);
            // Seeded before the handlers are hooked, so the first refresh to the same index raises
            // no action.
            this.lastIndex = this.ListIndex();
            this.comboBox.DropDown += new System.EventHandler(this.OnDropDown);
            this.comboBox.DropDownClosed += new System.EventHandler(this.OnDropDownClosed);
            this.comboBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(false, true, false);
            }
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateList();
            }
        }
        internal override void LayoutControls()
        {
            // Any open list is closed before the control is moved or resized.
            this.comboBox.DroppedDown = false;
            base.LayoutControls();
        }
        /// <summary>
        /// The items are replaced only when the sequences differ, inside BeginUpdate and EndUpdate.
        /// Marking itemsChanged makes the next opening refit the width.
        /// </summary>
        private void UpdateList()
        {
            this.notifyChanges = false;
            try
            {
                string[] items = this.ControlFormat().List;
                if (!WorkbookHelpers.SequenceEquals(items, this.comboBox.Items))
                {
                    this.itemsChanged = true;
                    this.comboBox.BeginUpdate();
                    this.comboBox.Items.Clear();
                    this.comboBox.Items.AddRange(items);
                    this.comboBox.EndUpdate();
                }
                int lines = this.ControlFormat().DropDownLines;
                // Given bounds 1 and 100 before being compared with MaxDropDownItems.
                lines = WorkbookHelpers.Clamp(1, lines, 100);
                if (this.comboBox.MaxDropDownItems != lines)
                {
                    this.comboBox.MaxDropDownItems = lines;
                }
                int index = this.ListIndex();
                if (this.comboBox.SelectedIndex != index)
                {
                    // Set after the items and line count, under notifyChanges false, so this
                    // change is not written back to the shape.
                    this.comboBox.SelectedIndex = index;
                }
            }
            finally
            {
                this.notifyChanges = true;
            }
        }
        /// <summary>
        /// Fits the drop-down width at most once per item change, on the first opening after the
        /// items change.
        /// </summary>
        private void OnDropDown(object sender, System.EventArgs e)
        {
            if (this.itemsChanged)
            {
                SpreadsheetUiHelpers.FitComboDropDownWidth(sender as System.Windows.Forms.ComboBox, null, 320);
                this.itemsChanged = false;
            }
        }
        private void OnDropDownClosed(object sender, System.EventArgs e)
        {
            base.RestoreFocus();
        }
        /// <summary>
        /// The action check sits outside the guard. Example: with lastIndex 2, a refresh that
        /// selects 4 skips SetValue but still raises SelectedIndexChanged and sets lastIndex to 4.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = this.comboBox.SelectedIndex;
            if (this.notifyChanges)
            {
                this.SetValue(index);
            }
            if (this.lastIndex != index)
            {
                this.lastIndex = index;
                this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.SelectedIndexChanged);
            }
        }
    }
    /// <summary>
    /// Group box frame showing the shape's text and font.
    /// </summary>
    internal class GroupBoxShape : FormControlShape
    {
        // Fields.
        private GroupBoxControl groupBox;

        // Constructors.
        internal GroupBoxShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.groupBox = new GroupBoxControl();
            this.groupBox.AutoSize = false;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.groupBox;
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(true, true, false);
            }
        }

        private class GroupBoxControl : System.Windows.Forms.GroupBox
        {
            // Constructors.
            internal GroupBoxControl()
            {
                // Double buffering is turned on for the frame's painting.
                this.DoubleBuffered = true;
            }
        }
    }
    /// <summary>
    /// Static label. A click raises a Click action but, unlike ButtonShape, leaves focus where it
    /// is.
    /// </summary>
    internal class LabelShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.Label label;

        // Constructors.
        internal LabelShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.label = new System.Windows.Forms.Label();
            this.label.AutoSize = false;
            this.label.Click += new System.EventHandler(this.OnClick);
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.label;
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(true, true, false);
            }
        }
        private void OnClick(object sender, System.EventArgs e)
        {
            this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.Click);
        }
    }
    /// <summary>
    /// List box that always shows its scroll bar. The items and selection come from the control
    /// format, and selection changes are written back and reported as in ComboBoxShape.
    /// </summary>
    internal class ListBoxShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.ListBox listBox;
        private bool notifyChanges;
        private int lastIndex;

        // Constructors.
        internal ListBoxShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.listBox = new System.Windows.Forms.ListBox();
            this.listBox.AutoSize = false;
            this.listBox.IntegralHeight = false;
            // The vertical scroll bar stays visible even when every item fits.
            this.listBox.ScrollAlwaysVisible = true;
            this.notifyChanges = true;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.listBox;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsDropDownOpen()
        {
            // Always true, so wheel events over the list scroll the list and never the view.
            return true;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            base.AttachControls(shape);
            this.lastIndex = this.ListIndex();
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(false, true, false);
            }
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateList();
            }
        }
        /// <summary>
        /// The items are replaced only when they differ from the current ones, then the selection
        /// is set. Unlike the combo box, there is no line count to apply.
        /// </summary>
        private void UpdateList()
        {
            this.notifyChanges = false;
            try
            {
                string[] items = this.ControlFormat().List;
                if (!WorkbookHelpers.SequenceEquals(items, this.listBox.Items))
                {
                    this.listBox.BeginUpdate();
                    this.listBox.Items.Clear();
                    this.listBox.Items.AddRange(items);
                    this.listBox.EndUpdate();
                }
                int index = this.ListIndex();
                if (this.listBox.SelectedIndex != index)
                {
                    this.listBox.SelectedIndex = index;
                }
            }
            finally
            {
                this.notifyChanges = true;
            }
        }
        /// <summary>
        /// Same rule as ComboBoxShape: SetValue only runs outside refreshes, while the action fires
        /// on any change from lastIndex.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = this.listBox.SelectedIndex;
            if (this.notifyChanges)
            {
                this.SetValue(index);
            }
            if (this.lastIndex != index)
            {
                this.lastIndex = index;
                this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.SelectedIndexChanged);
            }
        }
    }
    /// <summary>
    /// Radio button that shows the shape's text and font and raises CheckStateChanged.
    /// </summary>
    internal class OptionButtonShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.RadioButton radioButton;

        // Constructors.
        internal OptionButtonShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.radioButton = new System.Windows.Forms.RadioButton();
            this.radioButton.AutoSize = false;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.radioButton;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            base.AttachControls(shape);
            this.radioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(true, true, false);
            }
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateCheckState();
            }
        }
        private void UpdateCheckState()
        {
        }
        private void OnCheckedChanged(object sender, System.EventArgs e)
        {
            // Raised on every CheckedChanged, for checking and unchecking alike, without comparing
            // against a previous state.
            this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.CheckStateChanged);
            base.RestoreFocus();
        }
    }
    /// <summary>
    /// Vertical scroll bar whose range and steps come from the shape. Value changes are written
    /// back, and errors captured while scrolling are reported once the scroll ends.
    /// </summary>
    internal class ScrollBarShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.ScrollBar scrollBar;
        private bool notifyChanges;
        private double lastValue;
        /// <summary>
        /// Set by CaptureError and reported, then cleared, by OnScroll at EndScroll, so one drag
        /// reports at most the last captured error.
        /// </summary>
        private System.Exception pendingError;

        // Constructors.
        internal ScrollBarShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.scrollBar = new System.Windows.Forms.VScrollBar();
            this.notifyChanges = true;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.scrollBar;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            base.AttachControls(shape);
            this.lastValue = this.Value();
            this.scrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnScroll);
            this.scrollBar.ValueChanged += new System.EventHandler(this.OnValueChanged);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateRange();
            }
        }
        private void UpdateRange()
        {
            this.notifyChanges = false;
            try
            {
                // The limits and steps are cast to int, so fractions are dropped before they reach
                // the scroll bar.
                int maximum = (int)this.MaximumValue();
                int minimum = (int)this.MinimumValue();
                int smallChange = (int)this.IncrementValue();
                int largeChange = (int)this.PageChangeValue();
                // A Windows Forms scroll bar can only reach Maximum minus LargeChange plus one.
                // Example: maximum 100 with page change 10 becomes Maximum 109, so the thumb can
                // reach 100.
                maximum = maximum + (largeChange - 1);
                if (this.scrollBar.Maximum != maximum)
                {
                    this.scrollBar.Maximum = maximum;
                }
                if (this.scrollBar.Minimum != minimum)
                {
                    this.scrollBar.Minimum = minimum;
                }
                if (this.scrollBar.SmallChange != smallChange)
                {
                    this.scrollBar.SmallChange = smallChange;
                }
                if (this.scrollBar.LargeChange != largeChange)
                {
                    this.scrollBar.LargeChange = largeChange;
                }
                // The value is set after the range, so it is compared against the new limits; a
                // ScrollBar throws ArgumentOutOfRangeException for a value outside
                // Minimum..Maximum.
                int value = (int)this.Value();
                if (this.scrollBar.Value != value)
                {
                    this.scrollBar.Value = value;
                }
            }
            finally
            {
                this.notifyChanges = true;
            }
        }
        /// <summary>
        /// Stores the error instead of reporting it at once, so a drag is not interrupted
        /// mid-scroll.
        /// </summary>
        internal override void CaptureError(System.Exception error)
        {
            this.pendingError = error;
        }
        /// <summary>
        /// Only EndScroll does anything: it commits pending work and reports any stored error once.
        /// </summary>
        private void OnScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            System.Windows.Forms.ScrollEventType type = e.Type;
            if (type == System.Windows.Forms.ScrollEventType.EndScroll)
            {
                this.CommitPending();
                if (this.pendingError != null)
                {
                    this.ReportError(this.pendingError);
                    this.pendingError = null;
                }
            }
        }
        /// <summary>
        /// Same pattern as the list controls: SetValue only outside refreshes, and ValueChanged
        /// fires whenever the value differs from lastValue.
        /// </summary>
        private void OnValueChanged(object sender, System.EventArgs e)
        {
            double value = this.scrollBar.Value;
            if (this.notifyChanges)
            {
                this.SetValue(value);
            }
            if (this.lastValue != value)
            {
                this.lastValue = value;
                this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.ValueChanged);
            }
        }
    }
    /// <summary>
    /// Numeric up-down spinner using the shape's minimum, maximum, increment and value. The page
    /// change is not used here.
    /// </summary>
    internal class SpinnerShape : FormControlShape
    {
        // Fields.
        private System.Windows.Forms.NumericUpDown upDown;
        private bool notifyChanges;
        private double lastValue;

        // Constructors.
        internal SpinnerShape(ShapeToolBase tool, ShapeBase.ShapeCommand command, int index)
            : base(tool, command, index)
        {
            this.upDown = new System.Windows.Forms.NumericUpDown();
            this.upDown.AutoSize = false;
        }

        // Methods.
        [System.Runtime.CompilerServices.SpecialName]
        internal override System.Windows.Forms.Control ShapeControl()
        {
            return this.upDown;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal override int PreferredHeight()
        {
            // The control's own preferred height is used, as in ComboBoxShape.
            return this.upDown.PreferredHeight;
        }
        internal override void AttachControls(SpreadsheetGear.Shapes.IShape shape)
        {
            base.AttachControls(shape);
            this.lastValue = this.Value();
            this.upDown.ValueChanged += new System.EventHandler(this.OnValueChanged);
        }
        internal override void UpdateState(ShapeRenderer renderer, DisplayFlags flags)
        {
            base.UpdateState(renderer, flags);
            if ((flags & DisplayFlags.Flag1) != 0)
            {
                this.ApplyProperties(false, true, false);
            }
            if ((flags & DisplayFlags.Flag0) != 0)
            {
                this.UpdateRange();
            }
        }
        private void UpdateRange()
        {
            this.notifyChanges = false;
            try
            {
                // Converting a double to decimal throws OverflowException for NaN, infinity or
                // values beyond decimal's range. The value is set last, after the limits, because
                // NumericUpDown rejects a value outside Minimum..Maximum.
                decimal maximum = (decimal)this.MaximumValue();
                if (this.upDown.Maximum != maximum)
                {
                    this.upDown.Maximum = maximum;
                }
                decimal minimum = (decimal)this.MinimumValue();
                if (this.upDown.Minimum != minimum)
                {
                    this.upDown.Minimum = minimum;
                }
                decimal increment = (decimal)this.IncrementValue();
                if (this.upDown.Increment != increment)
                {
                    this.upDown.Increment = increment;
                }
                decimal value = (decimal)this.Value();
                if (this.upDown.Value != value)
                {
                    this.upDown.Value = value;
                }
            }
            finally
            {
                this.notifyChanges = true;
            }
        }
        /// <summary>
        /// Both SetValue and the action sit inside the guard, so refresh-driven changes neither
        /// write back nor update lastValue. Only a user change that differs from lastValue raises
        /// ValueChanged and returns focus to the view.
        /// </summary>
        private void OnValueChanged(object sender, System.EventArgs e)
        {
            if (this.notifyChanges)
            {
                double value = (double)this.upDown.Value;
                this.SetValue(value);
                if (this.lastValue != value)
                {
                    this.lastValue = value;
                    this.FireAction(SpreadsheetGear.Windows.Forms.ShapeActionType.ValueChanged);
                    base.RestoreFocus();
                }
            }
        }
    }
}
