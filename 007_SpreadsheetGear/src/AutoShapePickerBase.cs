/// <summary>
/// A self-painted control that shows the items of a DrawableGroup supplied by the subclass through
/// CreateItemSource. It tracks two states on those items: a hot item, moved by the mouse or the
/// arrow keys, and a selected item, set by a click or by Enter or Space. Selection changes, and
/// value changes reported by items, are passed on to SelectionChanged subscribers. When a popup
/// host is set, the control stops drawing its own border and focus rectangle and leaves focus to
/// the host.
/// </summary>
internal abstract class AutoShapePickerBase<T0> : System.Windows.Forms.Control
    where T0 : PickerItemBase
{
    /// <summary>
    /// Non-null when the picker lives inside a drop-down; paint and focus code checks it through
    /// HasPopupHost.
    /// </summary>
    private DropDownPicker<T0> popupHost;

    private DrawableGroup<T0> model;

    private System.ComponentModel.IContainer components;

    private System.Windows.Forms.ToolTip toolTip;

    private bool showBorder;

    /// <summary>
    /// Lies outside the 0-based item range, so IsValidIndex rejects it and no item's index can
    /// match it.
    /// </summary>
    internal const int NoSelection = -100;

    /// <summary>
    /// Starts off the grid so the first mouse move is always processed.
    /// </summary>
    private System.Drawing.Point mouseLocationLast = new System.Drawing.Point(-1, -1);

    /// <summary>
    /// A private event; outside code subscribes through AddSelectionChangedHandler and
    /// RemoveSelectionChangedHandler.
    /// </summary>
    private event System.EventHandler SelectionChanged;

    internal abstract DrawableGroup<T0> CreateItemSource();

    protected abstract override System.Drawing.Size DefaultSize { get; }

    public AutoShapePickerBase()
    {
        // CreateItemSource is called from this base constructor, so the override runs before the
        // subclass constructor body and cannot rely on fields that body sets. Only the items
        // present at this point get the ValueChanged handler.
        this.model = this.CreateItemSource();
        foreach (T0 item in this.model.Items)
        {
            item.ValueChanged += new System.EventHandler(this.OnItemValueChanged);
        }
        this.components = new System.ComponentModel.Container();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.showBorder = true;
        this.popupHost = null;
        // Double buffering, AllPaintingInWmPaint and UserPaint put all drawing in OnPaint, which
        // is why OnPaintBackground is left empty.
        this.DoubleBuffered = true;
        base.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
        base.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
        base.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
        base.SetStyle(System.Windows.Forms.ControlStyles.FixedHeight, true);
    }

    public void AddSelectionChangedHandler(System.EventHandler handler)
    {
        this.SelectionChanged += handler;
    }

    public void RemoveSelectionChangedHandler(System.EventHandler handler)
    {
        this.SelectionChanged -= handler;
    }

    /// <summary>
    /// Clears only the hot highlight; the selected item is kept.
    /// </summary>
    internal void ClearSelection()
    {
        this.SetHotIndex(NoSelection);
    }

    /// <summary>
    /// No item has index NoSelection, so SelectIndex matches against a null target and SelectWhere
    /// clears every item's selected flag.
    /// </summary>
    internal void DeselectAll()
    {
        this.SelectIndex(NoSelection);
    }

    internal bool HasSelectedItem()
    {
        return this.GetSelectedItem() != null;
    }

    internal int GetSelectedIndex()
    {
        T0 selectedItem = this.GetSelectedItem();
        if (selectedItem == null)
        {
            return NoSelection;
        }
        return selectedItem.GetIndex();
    }

    internal T0 GetSelectedItem()
    {
        return this.GetModel().SelectedItem;
    }

    internal bool HasPopupHost()
    {
        return this.GetPopupHost() != null;
    }

    internal DropDownPicker<T0> GetPopupHost()
    {
        return this.popupHost;
    }

    internal void SetPopupHost(DropDownPicker<T0> host)
    {
        this.popupHost = host;
    }

    /// <summary>
    /// A border is drawn only for a standalone picker with showBorder set.
    /// </summary>
    internal bool ShouldDrawBorder()
    {
        return this.showBorder && !this.HasPopupHost();
    }

    internal void SetShowBorder(bool value)
    {
        this.showBorder = value;
    }

    private DrawableGroup<T0> GetModel()
    {
        return this.model;
    }

    private System.Collections.Generic.List<T0> GetModelItems()
    {
        return this.GetModel().Items;
    }

    /// <summary>
    /// Returns the first item in list order whose bounds contain the point, or null if none does.
    /// </summary>
    internal T0 HitTest(int X, int Y)
    {
        foreach (T0 t in this.GetModelItems())
        {
            if (t.Contains(X, Y))
            {
                return t;
            }
        }
        return default(T0);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
            if (this.model != null)
            {
                this.model.Release();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Replaces any requested width and height with DefaultSize, so sizes set by a designer or a
    /// caller do not take effect.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
    {
        System.Drawing.Size defaultSize = this.DefaultSize;
        base.SetBoundsCore(x, y, defaultSize.Width, defaultSize.Height, specified);
    }

    protected override void OnEnabledChanged(System.EventArgs e)
    {
        base.OnEnabledChanged(e);
        base.Invalidate();
    }

    protected override void OnGotFocus(System.EventArgs e)
    {
        base.OnGotFocus(e);
        if (!this.HasPopupHost())
        {
            base.Invalidate();
        }
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
        base.OnLostFocus(e);
        // Inside a popup, the hot item survives loss of focus; a standalone picker drops its hot
        // highlight.
        if (!this.HasPopupHost())
        {
            this.ClearSelection();
            base.Invalidate();
        }
    }

    protected override bool IsInputKey(System.Windows.Forms.Keys key)
    {
        // Masking with KeyCode drops the modifier bits, so Shift or Ctrl with an arrow also
        // counts. Returning true sends arrows to OnKeyDown instead of the form's focus navigation.
        System.Windows.Forms.Keys keys = key & System.Windows.Forms.Keys.KeyCode;
        if (keys == System.Windows.Forms.Keys.Left || keys == System.Windows.Forms.Keys.Up || keys == System.Windows.Forms.Keys.Right || keys == System.Windows.Forms.Keys.Down)
        {
            return true;
        }
        return base.IsInputKey(key);
    }

    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        base.OnKeyDown(e);
        this.ProcessKeyEvent(e);
    }

    internal void InvalidatePopup()
    {
        if (this.HasPopupHost())
        {
            this.popupHost.Invalidate();
        }
    }

    internal void RefreshAll()
    {
        base.Invalidate();
        this.InvalidatePopup();
    }

    /// <summary>
    /// While the control is enabled, Tab, the arrows, Enter and Space can be marked handled, and
    /// Tab moves like Right. Any other key, or any key while disabled, is left unhandled.
    /// </summary>
    internal void ProcessKeyEvent(System.Windows.Forms.KeyEventArgs e)
    {
        System.Windows.Forms.Keys keyCode = e.KeyCode;
        if (base.Enabled)
        {
            e.Handled = true;
            switch (keyCode)
            {
                case System.Windows.Forms.Keys.Tab:
                    e.Handled = this.MoveSelection(System.Windows.Forms.Keys.Right);
                    break;
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Down:
                    e.Handled = this.MoveSelection(keyCode);
                    break;
                case System.Windows.Forms.Keys.Return:
                case System.Windows.Forms.Keys.Space:
                    e.Handled = this.EnterSelection();
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }
        else
        {
            e.Handled = false;
        }
    }

    private bool MoveSelection(System.Windows.Forms.Keys Key)
    {
        // isKeyUp is true for Up or Down and is passed as the vertical flag. isKeyDown is true for
        // Right or Down and is passed as the forward flag.
        bool isKeyUp = Key == System.Windows.Forms.Keys.Up || Key == System.Windows.Forms.Keys.Down;
        bool isKeyDown = Key == System.Windows.Forms.Keys.Right || Key == System.Windows.Forms.Keys.Down;
        // Moves from the hot item, otherwise from the selected item, otherwise starts at index 0.
        // For example, with no hot item, item 5 selected and Left pressed, FindNextIndex(5, false,
        // false) picks the new hot index. Only the hot item moves, and the key always counts as
        // handled.
        int num = this.GetHotIndex();
        if (!this.IsValidIndex(num))
        {
            num = this.GetSelectedIndex();
        }
        if (this.IsValidIndex(num))
        {
            num = this.GetModel().FindNextIndex(num, isKeyUp, isKeyDown);
        }
        else
        {
            num = 0;
        }
        this.SetHotIndex(num);
        return true;
    }

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (base.Enabled)
        {
            if (!this.HasPopupHost())
            {
                // A standalone picker takes focus on click so that later keys reach it; a hosted
                // picker leaves focus with the host.
                base.Focus();
            }
            this.HandleMouseClickAtPoint(e.X, e.Y);
        }
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
        base.OnMouseLeave(e);
        this.ClearSelection();
    }

    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (base.Enabled)
        {
            System.Drawing.Point location = e.Location;
            // Ignores repeated move messages at an unchanged position, so hot state and tooltip
            // are not recomputed.
            if (location != this.mouseLocationLast)
            {
                this.UpdateMouseIndex(location.X, location.Y);
                this.mouseLocationLast = location;
            }
        }
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        bool flag = base.Enabled;
        System.Drawing.Graphics graphics = e.Graphics;
        System.Drawing.Rectangle clientRectangle = base.ClientRectangle;
        using (System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(System.Windows.Forms.ProfessionalColors.ToolStripDropDownBackground))
        {
            graphics.FillRectangle(solidBrush, clientRectangle);
        }
        this.GetModel().Paint(graphics, flag);
        if (this.ShouldDrawBorder())
        {
            System.Drawing.Rectangle rectangle = clientRectangle;
            // DrawRectangle covers width plus one pixels, so shrinking by one keeps the right and
            // bottom edges inside the client area.
            rectangle.Width--;
            rectangle.Height--;
            graphics.DrawRectangle(System.Drawing.SystemPens.ControlDark, rectangle);
        }
        // The focus rectangle sits one pixel inside the edge and is drawn only on an enabled,
        // focused, standalone picker.
        if (flag && !this.HasPopupHost() && base.Focused)
        {
            System.Drawing.Rectangle rectangle2 = clientRectangle;
            rectangle2.Inflate(-1, -1);
            System.Windows.Forms.ControlPaint.DrawFocusRectangle(graphics, rectangle2);
        }
    }

    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
    {
    }

    protected virtual void OnSelectionChanged(System.EventArgs e)
    {
        if (this.SelectionChanged != null)
        {
            this.SelectionChanged(this, e);
        }
    }

    private void OnItemValueChanged(object sender, System.EventArgs e)
    {
        // Repaints the changed item and notifies subscribers as if the selection had changed.
        this.Invalidate((T0)sender);
        this.OnSelectionChanged(System.EventArgs.Empty);
    }

    private void ModelSelectedIndexChanged()
    {
        this.OnSelectionChanged(System.EventArgs.Empty);
    }

    /// <summary>
    /// Mouse path: every item containing the point becomes hot, all others lose hot state, and the
    /// hot item's tooltip is shown.
    /// </summary>
    private void UpdateMouseIndex(int X, int Y)
    {
        T0 previousHotItem = this.GetHotItem();
        foreach (T0 t in this.GetModelItems())
        {
            bool isHot = t.Contains(X, Y);
            this.UpdateHotState(t, isHot);
        }
        this.UpdateToolTip(previousHotItem, true);
    }

    /// <summary>
    /// Keyboard path: the item with the given index becomes hot, and the tooltip is removed rather
    /// than shown.
    /// </summary>
    private void SetHotIndex(int Index)
    {
        T0 previousHotItem = this.GetHotItem();
        foreach (T0 t in this.GetModelItems())
        {
            bool isHot = t.GetIndex() == Index;
            this.UpdateHotState(t, isHot);
        }
        this.UpdateToolTip(previousHotItem, false);
    }

    private void UpdateHotState(T0 Item, bool isHot)
    {
        if (isHot != Item.IsHot)
        {
            Item.SetHot(isHot);
            this.Invalidate(Item);
        }
    }

    private void UpdateToolTip(T0 previousHotItem, bool showToolTip)
    {
        T0 hotItem = this.GetHotItem();
        if (showToolTip && hotItem != null && !string.IsNullOrEmpty(hotItem.GetToolTipText()))
        {
            this.toolTip.SetToolTip(this, hotItem.GetToolTipText());
        }
        else
        {
            this.toolTip.RemoveAll();
        }
        // Forces invalidated cells to repaint right away instead of waiting for the message queue.
        base.Update();
    }

    private int GetHotIndex()
    {
        T0 hotItem = this.GetHotItem();
        if (hotItem == null)
        {
            return NoSelection;
        }
        return hotItem.GetIndex();
    }

    private T0 GetHotItem()
    {
        foreach (T0 t in this.GetModelItems())
        {
            if (t.IsHot)
            {
                return t;
            }
        }
        return default(T0);
    }

    /// <summary>
    /// Does nothing when the click misses every item. If the clicked item's ShowColorPicker returns
    /// false, the target is the current selection, so the selection stays as it is. Otherwise the
    /// clicked item becomes selected.
    /// </summary>
    private void HandleMouseClickAtPoint(int X, int Y)
    {
        if (this.HitTest(X, Y) != null)
        {
            T0 target = default(T0);
            foreach (T0 t in this.GetModelItems())
            {
                if (t.Contains(X, Y))
                {
                    target = ((!t.ShowColorPicker()) ? this.GetSelectedItem() : t);
                    break;
                }
            }
            this.SelectWhere((T0 x) => x == target);
        }
    }

    /// <summary>
    /// Follows the same rule as a click, but by index, and returns whether the selection changed.
    /// </summary>
    private bool SelectIndex(int Index)
    {
        T0 target = default(T0);
        foreach (T0 t in this.GetModelItems())
        {
            if (t.GetIndex() == Index)
            {
                target = ((!t.ShowColorPicker()) ? this.GetSelectedItem() : t);
                break;
            }
        }
        return this.SelectWhere((T0 x) => x == target);
    }

    private bool EnterSelection()
    {
        int index = this.GetHotIndex();
        // Enter or Space counts as handled only when a hot item exists and selecting it changes
        // the selection.
        return this.IsValidIndex(index) && this.SelectIndex(index);
    }

    /// <summary>
    /// Sets each item's selected flag to the predicate's result, repainting only the items that
    /// flipped. It then compares the model's SelectedItem with the one read before the loop. For
    /// example, with item 2 selected and a match on item 7, item 2 is cleared and item 7 set; if
    /// the model now reports item 7, the call returns true.
    /// </summary>
    internal bool SelectWhere(System.Predicate<T0> Match)
    {
        T0 selectedItem = this.GetSelectedItem();
        foreach (T0 t in this.GetModel().Items)
        {
            bool flag = Match(t);
            if (flag != t.IsSelected())
            {
                t.SetSelected(flag);
                this.Invalidate(t);
            }
        }
        return this.BasicSetSelectedItem(selectedItem);
    }

    /// <summary>
    /// Item is the earlier selection. On a change, this drops the hot highlight, raises
    /// SelectionChanged and repaints at once.
    /// </summary>
    private bool BasicSetSelectedItem(T0 Item)
    {
        if (Item != this.GetSelectedItem())
        {
            this.ClearSelection();
            this.ModelSelectedIndexChanged();
            base.Update();
            return true;
        }
        return false;
    }

    private int GetFirstSelectableIndex()
    {
        if (this.GetItemCount() <= 0)
        {
            return -1;
        }
        return 0;
    }

    private int GetLastSelectableIndex()
    {
        return this.GetItemCount() - 1;
    }

    /// <summary>
    /// With n items, the accepted range is 0 to n-1.
    /// </summary>
    private bool IsValidIndex(int Index)
    {
        return Index >= this.GetFirstSelectableIndex() && Index <= this.GetLastSelectableIndex();
    }

    private int GetItemCount()
    {
        return this.GetModel().Items.Count;
    }

    private void Invalidate(T0 Item)
    {
        System.Drawing.Rectangle bounds = Item.Bounds;
        // Also repaints a two-pixel margin around the cell, so a 24 by 24 cell at (4, 4)
        // invalidates 28 by 28 at (2, 2).
        bounds.Inflate(2, 2);
        base.Invalidate(bounds);
    }
}
