/*
 * Presents a grid of chart-type buttons for one LayoutKind at a time. The kind sets how many
 * buttons there are, how many sit in each row and which ChartType each index maps to. Setting
 * Group recomputes the pixel size held in fSize and then rebuilds the buttons, which CreateItems
 * places row by row from the top-left margin. Keyboard moves go through FindNextIndex, which keeps
 * the index on a real button when the last row is only partly filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal class ChartTypePicker2 : DrawableGroup<PickerItem>
{
	//===================================================================================================
	#region Variables

	private Size fSize;
	/// <summary>
	/// Starts at Value1, so the constructor's ResetSize sizes a grid of three buttons in a single
	/// row.
	/// </summary>
	private LayoutKind fType = LayoutKind.Value1;

	#endregion

	//===================================================================================================
	#region Constructors

	internal ChartTypePicker2()
	{
		this.ResetSize();
	}

	#endregion
	//===================================================================================================
	#region Internal Properties

	internal LayoutKind Group { get { return fType; } set { fType = value; this.ResetSize(); this.RecreateItems(); } }

	/// <summary>
	/// Kinds not listed here give 0 items, and this table and ColumnsPerRow must list the same
	/// kinds to stay in step.
	/// </summary>
	internal int ItemCount
	{
		get
		{
			switch (fType)
			{
				case LayoutKind.Value1:
				case LayoutKind.Value4:
				case LayoutKind.Value5:
				case LayoutKind.Value11:
					return 3;

				case LayoutKind.Value2:
					return 6;

				case LayoutKind.Value3:
					return 2;

				case LayoutKind.Value7:
					return 4;

				case LayoutKind.Value6:
					return 5;

				case LayoutKind.Value10:
					return 1;
			}

			return 0;
		}
	}

	internal int ColumnsPerRow
	{
		get
		{
			switch (fType)
			{
				case LayoutKind.Value1:
				case LayoutKind.Value2:
				case LayoutKind.Value4:
				case LayoutKind.Value5:
				case LayoutKind.Value6:
				case LayoutKind.Value11:
					return 3;

				case LayoutKind.Value3:
					return 2;

				case LayoutKind.Value7:
					return 4;

				case LayoutKind.Value10:
					return 1;
			}

			return 0;
		}
	}

	/// <summary>
	/// Rounds up so that a partial last row counts. Value6 has 5 items over 3 columns: 5 / 3 is 1
	/// with remainder 2, giving 2 rows.
	/// </summary>
	internal int RowCount
	{
		get
		{
			int columns = this.ItemCount;
			int columnsPerRow = this.ColumnsPerRow;
			int rows = columns / columnsPerRow;

			if ((columns % columnsPerRow) > 0)
				rows++;

			return rows;
		}
	}

	internal Size GridSize { get { return this.fSize; } }

	#endregion

	//===================================================================================================
	#region Internal Methods

	internal override List<PickerItem> CreateItems()
	{
		List<PickerItem> buttons = new List<PickerItem>(this.ItemCount);

		int x = SpreadsheetUiHelpers.DefaultPickerMargin;
		int y = SpreadsheetUiHelpers.DefaultPickerMargin;

		int column = 0;

		int columnsPerRow = this.ColumnsPerRow;

		// Fills row by row. With 3 per row, index 3 wraps back to x = margin and y = margin plus
		// one button size.
		for (int i = 0; (i < this.ItemCount); i++)
		{
			PickerItem button = new PickerItem(this, i);

			button.Bounds = (new Rectangle(x, y, SpreadsheetUiHelpers.ChartTypePickerButtonSize, SpreadsheetUiHelpers.ChartTypePickerButtonSize));

			x += SpreadsheetUiHelpers.ChartTypePickerButtonSize;

			column++;

			if (column >= columnsPerRow)
			{
				column = 0;
				x = SpreadsheetUiHelpers.DefaultPickerMargin;
				y += SpreadsheetUiHelpers.ChartTypePickerButtonSize;
			}

			buttons.Add(button);
		}

		return buttons;
	}

	/// <summary>
	/// Index 0 and any index past the kind's item count take each inner default. Value1 and any
	/// unlisted kind fall through to the column types below.
	/// </summary>
	internal ChartType ChartTypeAt(int i)
	{
		switch (fType)
		{
			case LayoutKind.Value2:
				switch (i)
				{
					case 1: return ChartType.LineStacked;
					case 2: return ChartType.LineStacked100;
					case 3: return ChartType.LineMarkers;
					case 4: return ChartType.LineMarkersStacked;
					case 5: return ChartType.LineMarkersStacked100;
					default: return ChartType.Line;
				}

			case LayoutKind.Value3:
				switch (i)
				{
					case 1: return ChartType.PieExploded;
					default: return ChartType.Pie;
				}

			case LayoutKind.Value4:
				switch (i)
				{
					case 1: return ChartType.BarStacked;
					case 2: return ChartType.BarStacked100;
					default: return ChartType.BarClustered;
				}

			case LayoutKind.Value5:
				switch (i)
				{
					case 1: return ChartType.AreaStacked;
					case 2: return ChartType.AreaStacked100;
					default: return ChartType.Area;
				}

			case LayoutKind.Value6:
				switch (i)
				{
					case 1: return ChartType.XYScatterLines;
					case 2: return ChartType.XYScatterLinesNoMarkers;
					case 3: return ChartType.XYScatterSmooth;
					case 4: return ChartType.XYScatterSmoothNoMarkers;
					default: return ChartType.XYScatter;
				}

			case LayoutKind.Value7:
				switch (i)
				{
					case 1: return ChartType.StockOHLC;
					case 2: return ChartType.StockVHLC;
					case 3: return ChartType.StockVOHLC;
					default: return ChartType.StockHLC;
				}

			case LayoutKind.Value10:
				return ChartType.Bubble;

			case LayoutKind.Value11:
				switch (i)
				{
					case 1: return ChartType.RadarMarkers;
					case 2: return ChartType.RadarFilled;
					default: return ChartType.Radar;
				}
		}

		switch (i)
		{
			case 1: return ChartType.ColumnStacked;
			case 2: return ChartType.ColumnStacked100;
		}

		return ChartType.ColumnClustered;
	}

	internal override int FindNextIndex(int i, bool up, bool down)
	{
		// The wrapped index can name an empty cell in a partial last row. For Value6, cell 5 has
		// no button, so moving down sends it to 0 and any other move sends it to the last item, 4.
		i = SpreadsheetUiHelpers.WrapCellIndex(i, this.RowCount, this.ColumnsPerRow, up, down);
		Int32 upperLimit = this.ItemCount - 1;

		if (i > upperLimit)
		{
			i = down ? 0 : upperLimit;
		}

		return i;
	}

	#endregion

	//===================================================================================================
	#region Private Methods

	private void ResetSize()
	{
		// Width and height each add the margin on both sides. For example, Value2 gives three
		// button widths and two button heights, each plus twice the margin.
		this.fSize = new Size ((SpreadsheetUiHelpers.ChartTypePickerButtonSize * this.ColumnsPerRow) + (SpreadsheetUiHelpers.DefaultPickerMargin * 2),
								(SpreadsheetUiHelpers.ChartTypePickerButtonSize * this.RowCount) + (SpreadsheetUiHelpers.DefaultPickerMargin * 2));
	}

	#endregion
}
