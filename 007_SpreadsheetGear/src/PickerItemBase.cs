using System;
using System.Drawing;

/// <summary>
/// One cell of a picker grid (a colour, a dash style, a shape): its index and bounds in the grid,
/// whether it is shown, and its hot (hover or keyboard) and selected states. A derived item draws
/// its content in DrawShape; the frame showing the state is drawn by DrawFrame.
/// </summary>
internal abstract class PickerItemBase
{
	private readonly int index;
	private Rectangle bounds;
	private bool visible = true;
	private bool hot;
	private bool selected;

	/// <summary>
	/// Raised when the item's own value changed, as a custom colour picked in a dialog, so that
	/// the grid tells its listeners even when the selection stays on the same item.
	/// </summary>
	internal event EventHandler ValueChanged;

	internal PickerItemBase(int index)
	{
		this.index = index;
	}

	internal int GetIndex()
	{
		return index;
	}

	internal Rectangle Bounds
	{
		get { return bounds; }
		set { bounds = value; }
	}

	internal int GetLeft()
	{
		return bounds.X;
	}

	internal void SetLeft(int x)
	{
		bounds.X = x;
	}

	internal bool IsVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}

	/// <summary>
	/// A hidden item is never hit.
	/// </summary>
	internal bool Contains(int x, int y)
	{
		return visible && bounds.Contains(x, y);
	}

	internal bool IsHot
	{
		get { return hot; }
	}

	internal void SetHot(bool value)
	{
		hot = value;
	}

	internal bool IsSelected()
	{
		return selected;
	}

	internal void SetSelected(bool value)
	{
		selected = value;
	}

	/// <summary>
	/// False for an item that is not a plain value of the picker (a command such as More Colors).
	/// </summary>
	internal virtual bool IsSelectable()
	{
		return true;
	}

	internal virtual bool IsSeparator()
	{
		return false;
	}

	/// <summary>
	/// Runs when the item is clicked or chosen with the keyboard; true when it may become the
	/// selection. An item that asks the user for its value first overrides this.
	/// </summary>
	internal virtual bool ShowColorPicker()
	{
		return IsSelectable();
	}

	internal virtual string GetToolTipText()
	{
		return null;
	}

	/// <summary>
	/// Draws the item in bounds. asChoice is true when the drop-down draws it as its current
	/// choice rather than as a cell of the grid.
	/// </summary>
	internal virtual void DrawShape(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		DrawFrame(g, bounds, asChoice, enabled);
	}

	/// <summary>
	/// Draws the item as a cell of the grid; a hidden item draws nothing.
	/// </summary>
	internal void Paint(Graphics g, bool enabled)
	{
		if (visible)
			DrawShape(g, bounds, false, enabled);
	}

	/// <summary>
	/// Frames a grid cell that is selected or hot; the current choice of a drop-down and the
	/// cells of a disabled grid get no frame.
	/// </summary>
	internal void DrawFrame(Graphics g, Rectangle bounds, bool asChoice, bool enabled)
	{
		if (asChoice || !enabled || !(selected || hot))
			return;
		Rectangle frame = bounds;
		frame.Width--;
		frame.Height--;
		g.DrawRectangle(selected ? SystemPens.Highlight : SystemPens.HotTrack, frame);
		if (selected && hot)
		{
			frame.Inflate(-1, -1);
			g.DrawRectangle(SystemPens.HotTrack, frame);
		}
	}

	/// <summary>
	/// Frees what the item holds; the item is not used afterwards.
	/// </summary>
	internal virtual void Release()
	{
		ValueChanged = null;
	}

	/// <summary>
	/// Tells the grid the item's value changed; selectionChanged true when the change comes with
	/// a new selection, which the grid reports by itself.
	/// </summary>
	protected void OnValueChanged(bool selectionChanged)
	{
		if (!selectionChanged && ValueChanged != null)
			ValueChanged(this, EventArgs.Empty);
	}
}
