using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// Commands on a workbook's sheets that the designer's menus run.
/// </summary>
internal static class CommandWorkbook
{
	/// <summary>
	/// Adds a worksheet before the given sheet and selects it.
	/// </summary>
	internal class AddSheet : Command
	{
		private IWorkbook _workbook;
		private ISheet _before;

		internal AddSheet(IWorkbook workbook, ISheet before)
			: base(workbook)
		{
			_workbook = workbook;
			_before = before;
		}

		public override string DisplayText { get { return "Insert Worksheet"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			IWorksheet sheet = _before == null ? _workbook.Worksheets.Add() : _workbook.Worksheets.AddBefore(_before);
			sheet.Select();
			return true;
		}
	}
}

/// <summary>
/// Commands on a worksheet's page setup that the designer's menus run.
/// </summary>
internal static class CommandWorksheet
{
	/// <summary>
	/// Sets the print area to the range, or clears it with an empty string.
	/// </summary>
	internal class SetPrintArea : SheetCommand
	{
		private string _area;

		internal SetPrintArea(IWorksheet worksheet, IRange range)
			: this(worksheet, range.GetAddress(true, true, ReferenceStyle.A1, false, null))
		{
		}

		internal SetPrintArea(IWorksheet worksheet, string area)
			: base(worksheet)
		{
			_area = area;
		}

		public override string DisplayText { get { return "Print Area"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			((IWorksheet)GetSheet()).PageSetup.PrintArea = _area;
			return true;
		}
	}

	/// <summary>
	/// Sets the rows (or columns) repeated on every printed page, or clears them.
	/// </summary>
	internal class SetPrintTitles : SheetCommand
	{
		private string _titles;
		private bool _rows;

		internal SetPrintTitles(IWorksheet worksheet, IRange range, bool rows)
			: this(worksheet, (rows ? range.EntireRow : range.EntireColumn).GetAddress(true, true, ReferenceStyle.A1, false, null), rows)
		{
		}

		internal SetPrintTitles(IWorksheet worksheet, string titles, bool rows)
			: base(worksheet)
		{
			_titles = titles;
			_rows = rows;
		}

		public override string DisplayText { get { return "Print Titles"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			IPageSetup pageSetup = ((IWorksheet)GetSheet()).PageSetup;
			if (_rows)
				pageSetup.PrintTitleRows = _titles;
			else
				pageSetup.PrintTitleColumns = _titles;
			return true;
		}
	}

	/// <summary>
	/// Inserts manual page breaks above and left of the cell, or removes them.
	/// </summary>
	internal class PageBreak : SheetCommand
	{
		private IRange _cell;
		private bool _insert;

		internal PageBreak(IWorksheet worksheet, IRange cell, bool insert)
			: base(worksheet)
		{
			_cell = cell;
			_insert = insert;
		}

		public override string DisplayText { get { return _insert ? "Insert Page Break" : "Remove Page Break"; } }

		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

		protected override bool Execute()
		{
			SpreadsheetGear.PageBreak value = _insert ? SpreadsheetGear.PageBreak.Manual : SpreadsheetGear.PageBreak.None;
			if (_cell.Row > 0)
				_cell.EntireRow.PageBreak = value;
			if (_cell.Column > 0)
				_cell.EntireColumn.PageBreak = value;
			return true;
		}
	}
}
