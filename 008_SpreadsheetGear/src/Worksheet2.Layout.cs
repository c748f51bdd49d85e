using System;
using SpreadsheetGear;

/// <summary>
/// Row and column geometry, drawing ids and the sheet's other answers to the renderers, the shape
/// code and the print layout, under the names those callers use. In the renderers' short names
/// the ᜀ family measures columns and the ᜂ/ᜄ family rows. Row data lives in CellFlags/CellLevels
/// (twips) and column data in flags/ProtectionOptions.
/// </summary>
internal partial class Worksheet2 : ISheetLayout
{
	#region workbook and engine
	internal EvaluationContext PendingChange
	{
		get { return Context; }
	}

	internal EvaluationContext dhy()
	{
		return Context;
	}

	internal CalculationEngine djb()
	{
		return Workbook.calcEngine;
	}

	internal RangeCache Geometry()
	{
		return CellGrid;
	}

	internal TextMetrics Metrics()
	{
		return GetMetrics();
	}

	internal TextMetrics ᜦ()
	{
		return GetMetrics();
	}

	/// <summary>
	/// Changes whenever the sheet changes (see GetVersion), so a layout derived from it can tell
	/// that it is stale.
	/// </summary>
	internal long LayoutStamp()
	{
		return GetVersion();
	}

	internal void SetRecalcPending(bool value)
	{
		hasPendingRecalc = value;
	}

	internal bool ᜀ(int row, int column, BondFunctions.NumericResult result, bool option)
	{
		return TryEvaluate(row, column, result, option);
	}

	internal void ᜀ(TextMetrics metrics)
	{
		ApplyMetrics(metrics);
	}

	/// <summary>The conditional-format font at a cell.</summary>
	internal FontSpec ᜀ(int row, int column, ref FontSpec.FontFlags fontFlags, ref UnderlineStyle underline, ref Color color, ref bool found)
	{
		return GetFont(row, column, ref fontFlags, ref underline, ref color, ref found);
	}

	/// <summary>A cursor over the sheet's name.</summary>
	internal void ᜀ(out FormatCursor cursor)
	{
		CreateFormatCursor(out cursor);
	}

	/// <summary>The font of a cell's format.</summary>
	internal FontSpec bqn(int row, int column)
	{
		return GetValueSnapshot(row, column);
	}

	internal IHyperlink ᜎ(int row, int column)
	{
		return GetHyperlink(row, column);
	}

	internal void GetCellBorders(int row, int column, int previousRow, int previousColumn, bool drawGridlines, Color gridlineColor, Color automaticColor,
		out ThemeIndex top, out Color topColor, out ThemeIndex left, out Color leftColor, ref bool isCellEmpty)
	{
		ExtendBordersIntoRow(row, column, previousRow, previousColumn, drawGridlines, gridlineColor, automaticColor, out top, out topColor, out left, out leftColor, ref isCellEmpty);
	}

	/// <summary>The tab colour, as the option panels read and set it on a sheet's Tab.</summary>
	ColorValue ISheetLayout.SelectedTab()
	{
		return ((IWorksheetExtras)this).TabColor;
	}

	void ISheetLayout.SelectedTab(ColorValue value)
	{
		((IWorksheetExtras)this).TabColor = value;
	}

	/// <summary>
	/// A reference shift within this sheet also rewrites what the sheet holds besides cells
	/// (shapes, conditional formats, validations; see Accept).
	/// </summary>
	internal void AddRelocator(BondFunctions.NodeVisitor visitor)
	{
		Accept(visitor);
	}

	internal IRange GetUsedRange()
	{
		return get_UsedRange();
	}
	#endregion

	#region sizes in points
	internal double RowSize(int row)
	{
		return GetRowHeightPoints(row);
	}

	internal double RowHeight(int row)
	{
		return GetRowHeightPoints(row);
	}

	internal double ColumnSize(TextMetrics metrics, int column)
	{
		return GetColumnWidthExact(metrics, column);
	}

	internal double ColumnWidth(TextMetrics metrics, int column)
	{
		return GetColumnWidthExact(metrics, column);
	}

	internal double ᜂ(TextMetrics metrics, int column)
	{
		return GetColumnWidthExact(metrics, column);
	}

	/// <summary>
	/// Fits the rows down to points from the top, so that points and rows convert on current
	/// heights.
	/// </summary>
	internal void EnsureRowsCover(double points)
	{
		PrepareRowsTo(points);
	}

	internal void ᜂ(double points)
	{
		PrepareRowsTo(points);
	}
	#endregion

	#region sizes in pixels
	internal int RowHeight(TextMetrics metrics, int row)
	{
		return GetRowHeightPixels(metrics, row);
	}

	internal int RowPixels(TextMetrics metrics, int row)
	{
		return GetRowHeightPixels(metrics, row);
	}

	internal int ColumnPixels(TextMetrics metrics, int column)
	{
		return GetColumnWidthPixels(metrics, column);
	}

	internal int RowRangePixels(TextMetrics metrics, int firstRow, int lastRow)
	{
		return GetRowsHeightPixels(metrics, firstRow, lastRow);
	}

	internal int ColumnRangePixels(TextMetrics metrics, int firstColumn, int lastColumn)
	{
		return GetColumnsWidthPixels(metrics, firstColumn, lastColumn);
	}

	internal int ᜀ(TextMetrics metrics, int column)
	{
		return GetColumnWidthPixels(metrics, column);
	}

	internal double ᜀ(TextMetrics metrics, double offset)
	{
		return GetColumnAtOffset(metrics, offset);
	}

	internal int ᜄ(TextMetrics metrics, int row)
	{
		return GetRowHeightPixels(metrics, row);
	}

	internal int ᜂ(TextMetrics metrics, int firstRow, int lastRow)
	{
		return GetRowsHeightPixels(metrics, firstRow, lastRow);
	}

	internal double ᜂ(TextMetrics metrics, double offset)
	{
		return GetRowAtOffset(metrics, offset);
	}
	#endregion

	#region visible runs and outline
	internal bool IsColumnVisible(int column)
	{
		return (flags.ᜈ(column) & HiddenBit) == 0;
	}

	/// <summary>The visible run of rows at or after row, up to limit.</summary>
	internal bool ᜃ(int row, int limit, ref int first, ref int last)
	{
		return TryScanRowsForward(row, limit, ref first, ref last);
	}

	/// <summary>The visible run of rows at or before row, down to limit.</summary>
	internal bool ᜁ(int row, int limit, ref int first, ref int last)
	{
		return TryScanRowsBackward(row, limit, ref first, ref last);
	}

	/// <summary>The visible run of columns at or after column, up to limit.</summary>
	internal bool ᜄ(int column, int limit, ref int first, ref int last)
	{
		return TryScanColumnsForward(column, limit, ref first, ref last);
	}

	/// <summary>The visible run of columns at or before column, down to limit.</summary>
	internal bool ᜂ(int column, int limit, ref int first, ref int last)
	{
		return TryScanColumnsBackward(column, limit, ref first, ref last);
	}

	internal int ᝄ()
	{
		return RowOutlineLevelCount();
	}

	internal int ᝃ()
	{
		return ColumnOutlineLevelCount();
	}

	internal int ᜊ(int row)
	{
		return RowOutlineLevel(row);
	}

	internal int ᜈ(int column)
	{
		return ColumnOutlineLevel(column);
	}

	internal bool buk(int row)
	{
		return (CellFlags.ᜈ(row) & CollapsedBit) != 0;
	}

	internal bool ᜑ(int column)
	{
		return (flags.ᜈ(column) & CollapsedBit) != 0;
	}

	/// <summary>The next row (or column) after index, up to limit, whose outline level is (or is not) level; -1 when none.</summary>
	internal int ᜀ(int index, int limit, int level, bool matchLevel, bool rows)
	{
		return FindOutlineBoundaryAt(index, limit, level, matchLevel, rows);
	}

	internal int ᜁ(int index, int limit, int level, bool matchLevel, bool rows)
	{
		return FindPreviousLevelChangeAt(index, limit, level, matchLevel, rows);
	}
	#endregion

	#region page breaks
	internal SpanIndex GetRowBreaks()
	{
		return PrintSetup;
	}

	internal SpanIndex GetColumnBreaks()
	{
		return PrintHeaderFooter;
	}
	#endregion

	#region shapes
	internal DrawingContainer.ShapeImpl.ShapeCollection GetShapeCollection()
	{
		return GetShapes();
	}

	/// <summary>Shape access takes the same lock as any other access to the sheet.</summary>
	internal void CheckShapeAccess()
	{
		EnsureLock();
	}

	internal void AddToLayer(ISelectableShapeCollection shapes, DrawingContainer.ShapeAction layer)
	{
		OnShapeChanged(shapes, layer);
	}

	/// <summary>A shape leaves the sheet: out of the window's shape selection, and no longer the drop-down.</summary>
	internal void RemoveShapes(DrawingContainer.ShapeImpl shape, bool isUserDelete)
	{
		UpdateShapeCache(shape, isUserDelete);
		OnShapeRemoved(shape);
	}

	internal void ExpandToMerged(ref Range2 range)
	{
		ExpandToCover(ref range);
	}

	internal int ᜩ()
	{
		return ObjectCount();
	}

	internal int ᜪ()
	{
		return NextObjectId();
	}

	internal int ᜬ()
	{
		return NextShapeId();
	}
	#endregion

	internal partial class RangeCache
	{
		internal TextMetrics Metrics()
		{
			return GetPaneMetrics();
		}
	}

	/// <summary>
	/// Formulas of this engine never spill (an array formula keeps the block it was entered in),
	/// so ShouldCopyAsDynamicArray never asks for this.
	/// </summary>
	internal void ConvertToDynamicArrays(ref Range2 range, bool notify)
	{
		throw new NotSupportedException("Dynamic array formulas are not supported.");
	}

	internal partial class RangeImpl
	{
		/// <summary>
		/// A copy is a plain copy of cells: formulas here do not spill into neighbouring cells, so
		/// no copy is a dynamic-array copy (none handled elsewhere, none to convert afterwards).
		/// </summary>
		internal bool ShouldCopyAsDynamicArray(ref Range2 destination, bool notify, out bool handled)
		{
			handled = false;
			return false;
		}

		/// <summary>
		/// Whether some area of the range covers whole rows, and whether some area covers whole
		/// columns (the insert and delete commands then work on rows or columns).
		/// </summary>
		internal void GetSpans(out bool spansRows, out bool spansColumns)
		{
			spansRows = area.IsFullRow();
			spansColumns = area.IsFullColumn();
			Range2[] areas = GetAreas();
			if (areas == null)
				return;
			for (int i = 1; i < areas.Length; i++)
			{
				spansRows |= areas[i].IsFullRow();
				spansColumns |= areas[i].IsFullColumn();
			}
		}

		internal void SetLocked(bool locked)
		{
			Locked = locked;
		}

		/// <summary>The format of the range's top-left cell.</summary>
		internal CellRecord ᜑ()
		{
			return sheet.GetCellRecord(area.FirstRow(), area.FirstColumn());
		}
	}
}
