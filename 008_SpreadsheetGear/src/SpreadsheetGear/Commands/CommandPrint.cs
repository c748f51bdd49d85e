using System;
using System.Collections.Generic;

// Skip documentation for inherited members.
#pragma warning disable 1591

namespace SpreadsheetGear.Commands
{
	///<summary>%CommandPrint class.</summary>
	public abstract class CommandPrint : Command
	{
		#region Instance Methods

		///<summary>CommandPrint constructor.</summary>
		///<param name="sheet">The ISheet to print.</param>
		///<param name="printWhat">ActiveSheet/Specific Printable see <see cref="SpreadsheetGear.Printing.PrintWhat"/></param>
		///<param name="printPreview">If true, shows PrintPreview, otherwise sends directly to the printer.</param>
		///<param name="showPrintDialog">If true, shows the modal print dialog.</param>
		public CommandPrint(ISheet sheet, SpreadsheetGear.Printing.PrintWhat printWhat, bool printPreview, bool showPrintDialog)
		{
			// Init is given the sheet's workbook before any field is set, so a null sheet fails
			// here before anything is stored.
			Init(sheet.Workbook);

			_sheet = sheet;
			_printWhat = printWhat;
			_printPreview = printPreview;
			_showPrintDialog = showPrintDialog;
		}

		///<summary>CommandPrint constructor.</summary>
		/// <param name="printables">Printable items to print, see <see cref="SpreadsheetGear.IPrintable"/>.</param>
		///<param name="printPreview">If true, shows PrintPreview, otherwise sends directly to the printer.</param>
		///<param name="showPrintDialog">If true, shows the modal print dialog.</param>
		public CommandPrint(ICollection<IPrintable> printables, bool printPreview, bool showPrintDialog)
		{
			// Only the first printable decides the sheet; the loop always breaks or throws on the
			// first item.
			foreach (IPrintable p in printables)
			{
				if (p is ISheet)
				{
					_sheet = (ISheet)p;
					break;
				}
				if (p is IRange)
				{
					_sheet = ((IRange)p).Worksheet;
					break;
				}
				if (p is SpreadsheetGear.Charts.IChart)
				{
					_sheet = ((SpreadsheetGear.Charts.IChart)p).Sheet;
					break;
				}

				// A first item that is not a sheet, range or chart rejects the whole collection,
				// even if later items are valid.
				throw new InvalidOperationException("Invalid printable object.");
			}

			// If the collection is empty the loop never runs, _sheet stays null and this line
			// throws a NullReferenceException.
			Init(_sheet.Workbook);

			// _printWhat keeps its default value on this path, and _printables stays null on the
			// other constructor.
			_printables = printables;
			_printPreview = printPreview;
			_showPrintDialog = showPrintDialog;
		}

		#endregion

		#region Instance Properties

		public override string DisplayText { get { return "Print"; } }
		public bool IsPrintPreview { get { return _printPreview; } }
		public bool IsShowPrintDialog { get { return _showPrintDialog; } }
		public ICollection<IPrintable> Printables { get { return _printables; } }
		public SpreadsheetGear.Printing.PrintWhat PrintWhat { get { return _printWhat; } }
		public ISheet Sheet { get { return _sheet; } }
		/// <summary>
		/// Printing changes no workbook state, so the command is left out of undo.
		/// </summary>
		public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.Ignore; } }

		#endregion

		#region Instance Fields

		private ICollection<IPrintable> _printables;
		private ISheet _sheet;
		private SpreadsheetGear.Printing.PrintWhat _printWhat;
		private bool _printPreview;
		private bool _showPrintDialog;

		#endregion
	}
}
