using System;
using SpreadsheetGear;

/// <summary>
/// The largest index a store may hand out (DefaultIndexLimits).
/// </summary>
internal interface IIndexLimits
{
	int MaxIndex { get; }
}

/// <summary>
/// What a worksheet offers beyond the public interfaces: its tab colour as stored.
/// </summary>
internal interface IWorksheetExtras
{
	ColorValue TabColor { get; set; }
}

/// <summary>
/// The same extras under the name the sheet's binary writer declares them by.
/// </summary>
internal interface ISheetHost : IWorksheetExtras
{
}

/// <summary>
/// A sheet as a node of the calculation tree: the node, and the level its cells' chains take.
/// </summary>
internal class CellStoreBase : CalcBase
{
	/// <summary>
	/// The level of the dependency chains the sheet's cells are put on.
	/// </summary>
	internal readonly CalcMode CellMode;

	protected CellStoreBase()
	{
	}

	internal CellStoreBase(CalcEngine book, CalcBase owner, CalcMode mode, CalcMode cellMode)
		: base(book, owner, mode)
	{
		CellMode = cellMode;
	}
}

/// <summary>
/// Reads a value of type T from a cell of a column.
/// </summary>
internal delegate T afw<T>(Calculation2 cells, int row);

/// <summary>
/// The file format a workbook was last saved in or is to be saved in, with the content type of
/// its workbook part.
/// </summary>
internal sealed class CalcStates
{
	internal static readonly CalcStates Xlsx = new CalcStates(FileFormat.OpenXMLWorkbook, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
	internal static readonly CalcStates Xlsm = new CalcStates(FileFormat.OpenXMLWorkbookMacroEnabled, "application/vnd.ms-excel.sheet.macroEnabled.main+xml");
	/// <summary>
	/// An add-in: saved as an Open XML workbook with the add-in content type.
	/// </summary>
	internal static readonly CalcStates Xlam = new CalcStates(FileFormat.OpenXMLWorkbookMacroEnabled, "application/vnd.ms-excel.addin.macroEnabled.main+xml");
	internal static readonly CalcStates Xls = new CalcStates(FileFormat.Excel8, null);

	internal readonly FileFormat Format;
	internal readonly string ContentType;

	private CalcStates(FileFormat format, string contentType)
	{
		Format = format;
		ContentType = contentType;
	}

	internal static CalcStates ForFormat(FileFormat format)
	{
		switch (format)
		{
			case FileFormat.Excel8:
				return Xls;
			case FileFormat.OpenXMLWorkbookMacroEnabled:
				return Xlsm;
			default:
				return Xlsx;
		}
	}

	/// <summary>
	/// Where a record's length field lies in the stream being written, to be filled in once the
	/// record's length is known.
	/// </summary>
	internal struct StreamPosition
	{
		internal long Offset;
		internal uint Length;
	}
}

/// <summary>
/// Row flags as the binary writer reads them: the bits of the sheet's RowFlags.
/// </summary>
[Flags]
internal enum RowOptions : ushort
{
	Hidden = 8,
	Collapsed = 16,
	CustomHeight = 32,
	ThickTop = 64,
	ThickBottom = 128,
}

/// <summary>
/// Lock states of a view's drawing target.
/// </summary>
internal enum LockState
{
	None,
	Acquired,
	Painting,
}

internal partial class Worksheet2
{
	internal partial class RangeCache
	{
		/// <summary>
		/// The window's view options, with the bits of the file formats' window record.
		/// </summary>
		[Flags]
		internal enum PaneFlags : ushort
		{
			ShowFormulas = 0x1,
			ShowGridLines = 0x2,
			ShowRowColHeaders = 0x4,
			FreezePanes = 0x8,
			ᜃ = 0x8,
			ShowZeros = 0x10,
			DefaultGridColor = 0x20,
			RightToLeft = 0x40,
			ShowOutlineSymbols = 0x80,
			SplitFrozen = 0x100,
			CellFormats = 0x100,
			Selected = 0x200,
			Paged = 0x400,
			PageBreakPreview = 0x800,
			Default = ShowGridLines | ShowRowColHeaders | ShowZeros | DefaultGridColor | ShowOutlineSymbols,
			/// <summary>
			/// The options a view state carries: all but selection and paging.
			/// </summary>
			ViewStateMask = 0xF9FF,
		}

		/// <summary>
		/// The four panes of a split window, numbered as in the file formats.
		/// </summary>
		internal enum ChartFlagKind
		{
			ᜀ = 0,
			BottomRight = 0,
			ᜁ = 1,
			TopRight = 1,
			ᜂ = 2,
			BottomLeft = 2,
			ᜃ = 3,
			TopLeft = 3,
		}

		/// <summary>
		/// Reads one selection element: the pane it is for, its active cell and the selected
		/// areas.
		/// </summary>
		internal sealed class SelectionBindingContext
		{
			internal IAnchorValue dwz;
			internal Worksheet2 ᜃ;
			internal ChartFlagKind ᜁ;
			internal RangeImpl ᜂ;
			internal RangeImpl ᜅ;
			internal int ᜄ;

			internal void ᜀ()
			{
				switch (dwz.GetAttributeName())
				{
					case "pane":
						ᜁ = ParsePaneName(dwz.ReadString(), dwz);
						break;
					case "activeCell":
						int row = 0;
						int column = 0;
						dwz.ReadCellReference(ref row, ref column);
						ᜂ = new RangeImpl(ᜃ, row, column);
						break;
					// Both spellings of the active cell's area index are read.
					case "activeCellIndex":
					case "activeCellId":
						ᜄ = (int)dwz.ReadDouble();
						break;
					case "sqref":
						// Areas are separated by spaces in the file, by commas in a reference.
						ᜅ = (RangeImpl)ᜃ.EvaluateRange(dwz.ReadString().Trim().Replace(' ', ','));
						break;
					default:
						dwz.ReportUnknownAttribute();
						break;
				}
			}
		}
	}
}

/// <summary>
/// The comparisons of an autofilter's custom criteria.
/// </summary>
internal enum ConditionOperator
{
	None,
	Equal,
	NotEqual,
	GreaterThan,
	GreaterThanOrEqual,
	LessThan,
	LessThanOrEqual,
	BeginsWith,
	DoesNotBeginWith,
	EndsWith,
	DoesNotEndWith,
	Contains,
	DoesNotContain,
	Equals = Equal,
	DoesNotEqual = NotEqual,
}

/// <summary>
/// What changed in a workbook window, as its listeners are told.
/// </summary>
internal enum PaneInfo
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
}

/// <summary>
/// Visits one stored cell format; the visitor may replace it.
/// </summary>
internal delegate void CellVisitor2(ref CellRecord format);
