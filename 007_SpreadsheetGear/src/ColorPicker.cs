/*
 * Exposes a color palette as a picker control, forwarding its color, default color set and option
 * flags to a ColorPalette. The palette is created in CreateItemSource, and the forwarding
 * properties rely on that having run. Selection is read from and written to the base class's
 * selected item, so SelectedIndex and DisplayColor report whichever item is currently selected.
 */
using System;
using System.Drawing;
using SpreadsheetGear;

internal class ColorPicker : AutoShapePickerBase<ColorItem>
{
	//===================================================================================================
	#region Variables

	private ColorPalette fColorButtons;
	#endregion

	//===================================================================================================
	#region Constructors

	public ColorPicker()
	{}

	#endregion

	//===================================================================================================
	#region Item Source

	internal override PickerBase<ColorItem> CreateItemSource() { return (fColorButtons = new ColorPalette()); }

	#endregion

	//===================================================================================================
	#region Color Properties

	internal Color Color { get { return fColorButtons.Color; } set { fColorButtons.Color = value; } }

	/// <summary>
	/// Only assigns and repaints when a different colors object is given; setting the same one does
	/// nothing.
	/// </summary>
	internal IColors Colors { get { return fColorButtons.DefaultColors;} set { if (this.Colors != value) { fColorButtons.DefaultColors = value; Invalidate(); } } }

	/// <summary>
	/// Gives Color.Empty when no item is selected; otherwise it gives the selected item's fill
	/// color.
	/// </summary>
	internal Color DisplayColor { get { ColorItem color = SelectedButton; return (color == null) ? Color.Empty : color.FillColor; } }

	internal int SelectedIndex
	{
		get
		{
			ColorItem button = SelectedButton;

			// -100 means no selection, which keeps it apart from any item index.
			if (button == null)
				return -100;

			return button.Index;
		}

		set
		{
			// Selects whichever item has a matching index, through the base class's SelectWhere.
			SelectWhere(delegate (ColorItem button) { return (button.Index == value); });
		}
	}

	internal Boolean ShowLabels { get { return fColorButtons.ShowAutomatic; } set { fColorButtons.ShowAutomatic = value; } }
	internal Boolean AllowCustom { get { return fColorButtons.ShowMoreColors; } set { fColorButtons.ShowMoreColors = value; } }
	#endregion

	//===================================================================================================
	#region Overrides

	protected override Size DefaultSize { get { return ColorPalette.Size; } }

	#endregion

	//===================================================================================================
	#region Private Properties

	private ColorItem SelectedButton { get { return this.GetSelectedItem(); } }

	#endregion
}
