using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A value shown in a list drop-down.
/// </summary>
internal class ListValue
{
	private object value;
	private string text;

	internal ListValue(object value, string text)
	{
		this.value = value;
		this.text = text == null ? "" : text;
	}

	internal object Value { get { return value; } }

	internal string Text { get { return text; } }

	/// <summary>
	/// The same value: equal values, or equal texts when there is no value.
	/// </summary>
	internal bool IsSameAs(ListValue other)
	{
		if (other == null)
			return false;
		if (value != null || other.value != null)
			return object.Equals(value, other.value);
		return string.Equals(text, other.text);
	}
}

/// <summary>
/// One row of an owner-drawn list.
/// </summary>
internal class ListEntry
{
	private ListValue value;

	internal ListEntry(ListValue value)
	{
		this.value = value;
	}

	internal ListValue GetValue() { return value; }
}

/// <summary>
/// The rows of an owner-drawn list and how they are measured and drawn.
/// </summary>
internal abstract class ListLayout<T> where T : class
{
	internal abstract List<T> GetEntries();
	internal abstract int GetRowHeight();
	internal abstract void DrawEntry(Graphics graphics, T entry, Rectangle bounds, bool selected);
}

/// <summary>
/// A list drop-down as its host drives it.
/// </summary>
internal interface IListDropDown
{
	List<ListValue> Items { get; set; }
	string Name { get; set; }
	ListValue SelectedItem { get; set; }
}

/// <summary>
/// The layout of a list drop-down: one text row per value.
/// </summary>
internal class ListDropDownLayout : ListLayout<ListEntry>
{
	private List<ListValue> values = new List<ListValue>();
	private List<ListEntry> entries = new List<ListEntry>();

	internal List<ListValue> GetValues() { return values; }

	internal void SetValues(List<ListValue> newValues)
	{
		values = newValues == null ? new List<ListValue>() : newValues;
		entries = new List<ListEntry>(values.Count);
		for (int i = 0; i < values.Count; i++)
			entries.Add(new ListEntry(values[i]));
	}

	internal override List<ListEntry> GetEntries() { return entries; }

	internal override int GetRowHeight() { return SystemFonts.DefaultFont.Height + 2; }

	/// <summary>
	/// Wide enough for the widest text, tall enough for every row.
	/// </summary>
	internal Size GetPreferredSize()
	{
		int width = 0;
		for (int i = 0; i < values.Count; i++)
			width = Math.Max(width, TextRenderer.MeasureText(values[i].Text, SystemFonts.DefaultFont).Width);
		return new Size(width + 8, Math.Max(1, values.Count) * GetRowHeight() + 2);
	}

	internal override void DrawEntry(Graphics graphics, ListEntry entry, Rectangle bounds, bool selected)
	{
		if (selected)
			graphics.FillRectangle(SystemBrushes.Highlight, bounds);
		TextRenderer.DrawText(graphics, entry.GetValue().Text, SystemFonts.DefaultFont, bounds, selected ? SystemColors.HighlightText : SystemColors.WindowText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
	}
}

/// <summary>
/// An owner-drawn list: the layout gives the rows, a click or the arrow keys select one.
/// </summary>
internal abstract class ListControlBase<T> : Control where T : class
{
	private int selectedIndex = -1;

	internal ListControlBase()
	{
		SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		DoubleBuffered = true;
		BackColor = SystemColors.Window;
	}

	internal abstract ListLayout<T> GetLayout();

	internal T GetSelection()
	{
		List<T> entries = GetLayout().GetEntries();
		return selectedIndex >= 0 && selectedIndex < entries.Count ? entries[selectedIndex] : null;
	}

	/// <summary>
	/// Selects the first entry the test accepts; none when no entry does.
	/// </summary>
	internal void SelectFirst(Predicate<T> match)
	{
		List<T> entries = GetLayout().GetEntries();
		selectedIndex = entries.FindIndex(match);
		Invalidate();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		ListLayout<T> layout = GetLayout();
		List<T> entries = layout.GetEntries();
		int height = layout.GetRowHeight();
		for (int i = 0; i < entries.Count; i++)
			layout.DrawEntry(e.Graphics, entries[i], new Rectangle(1, 1 + i * height, Width - 2, height), i == selectedIndex);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		int index = (e.Y - 1) / GetLayout().GetRowHeight();
		if (index >= 0 && index < GetLayout().GetEntries().Count)
		{
			selectedIndex = index;
			Invalidate();
		}
	}

	protected override bool IsInputKey(Keys keyData)
	{
		Keys key = keyData & Keys.KeyCode;
		return key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		int count = GetLayout().GetEntries().Count;
		if (e.KeyCode == Keys.Down && selectedIndex < count - 1)
			selectedIndex++;
		else if (e.KeyCode == Keys.Up && selectedIndex > 0)
			selectedIndex--;
		else
			return;
		e.Handled = true;
		Invalidate();
	}
}
