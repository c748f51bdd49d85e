/// <summary>
/// Members the worksheet's file readers and writers call it by: the page setup, the formula
/// engine, the column stores and the formula of a cell.
/// </summary>
internal partial class Worksheet2
{
	internal PageSetupInternals GetPageSetup()
	{
		return EnsurePageSetup();
	}

	internal CalculationEngine GetCalculationEngine()
	{
		return Ranges();
	}

	internal CalculationEngine fly()
	{
		return Ranges();
	}

	internal CalcEngine flm
	{
		get { return Workbook; }
	}

	internal Calculation2[] Columns
	{
		get { return Columns2; }
	}

	/// <summary>
	/// Stores the formula of the cell in its column.
	/// </summary>
	internal void SetCellFormula(int row, int column, BondFunctions.Expression formula)
	{
		GetColumns(column)[column].SetValue(row, formula, true);
	}

	internal void SetFormula(int row, int column, BondFunctions.Expression formula)
	{
		SetCellFormula(row, column, formula);
	}

	/// <summary>
	/// The format of a cell when it is the cell's own rather than its row's or column's, else
	/// null; lastColumn is the cell's column.
	/// </summary>
	internal CellRecord GetTrailingFormat(int row, int column, out int lastColumn)
	{
		lastColumn = column;
		CellRecord format = GetCellRecord(row, column);
		CellRecord inherited = CellValues.GetFormat(row);
		if (inherited == null)
		{
			inherited = DefaultFormat.GetFormat(column);
		}
		return object.ReferenceEquals(format, inherited) ? null : format;
	}

	/// <summary>
	/// A list validation changed: the drop-down lists drawn for it are stale.
	/// </summary>
	internal void InvalidateValidationLists()
	{
		version = 0L;
	}

	/// <summary>
	/// The sheet's window changed its active pane: what was drawn from the old state is stale.
	/// </summary>
	internal void OnActivePaneChanged()
	{
		version = 0L;
	}

	/// <summary>
	/// A pane of the sheet's window changed its selection: what was drawn from the old state is
	/// stale.
	/// </summary>
	internal void OnSelectionChanged()
	{
		version = 0L;
	}

	/// <summary>
	/// An internal drop-down (a validation's list) asks for its items again.
	/// </summary>
	internal void UpdateInternalShape(DrawingContainer.ShapeImpl shape)
	{
		if (Hyperlinks.IsPopupShape(shape))
			Hyperlinks.UpdateDropDown(false);
	}

	/// <summary>
	/// A filter drop-down read from a file joins the sheet's filter; false when the sheet has no
	/// filter to take it.
	/// </summary>
	internal bool TryAttachFilterDropDown(DrawingContainer.ShapeImpl shape)
	{
		return Extension != null && Extension.TryAttachShape(shape);
	}

	/// <summary>
	/// After the last record of a sheet: the filter read from its AutoFilterInfo and AutoFilter
	/// records is finished as the xlsx reader finishes the one it reads.
	/// </summary>
	internal void FinishReading()
	{
		if (Extension != null)
			FinishAutoFilter();
	}

	internal partial class RangeImpl
	{
		/// <summary>
		/// IHyperlinks.Count over many links: the links are counted in chunks of 1024 on several
		/// threads, each chunk's count added to Total.
		/// </summary>
		private sealed class HyperlinkCountState
		{
			internal RangeImpl Source;

			internal int Length;

			internal int Total;

			internal int ProcessChunk(int chunk, System.Threading.Tasks.ParallelLoopState loop, int count)
			{
				int first = chunk << 10;
				return count + Source.sheet.PivotTables.CountOverlapping(ref Source.area, first, System.Math.Min(Length, first + 1024));
			}

			internal void AddTotal(int count)
			{
				System.Threading.Interlocked.Add(ref Total, count);
			}
		}

		/// <summary>
		/// The start value of each thread's count, made once.
		/// </summary>
		private sealed class ParallelCounter
		{
			internal static readonly ParallelCounter Instance = new ParallelCounter();

			internal static System.Func<int> Factory;

			internal int GetZero()
			{
				return 0;
			}
		}
	}
}
