/*
 * Describes a print or print-preview request as a command whose undo support is Ignore. One
 * constructor targets a whole sheet with a PrintWhat choice and leaves Printables null. The other
 * takes explicit printables, derives the owning sheet from them, and leaves PrintWhat at its
 * default.
 */
using System;
using System.Collections.Generic;

using SpreadsheetGear.Printing;

namespace SpreadsheetGear.Commands
{
	public abstract class CommandPrint : Command
	{
		private ICollection<IPrintable> _printables;
		private ISheet _sheet;
		private PrintWhat _printWhat;
		private bool _printPreview;
		private bool _showPrintDialog;

		public CommandPrint(ISheet sheet, PrintWhat printWhat, bool printPreview, bool showPrintDialog)
		{
			Init(sheet.Workbook);
			_sheet = sheet;
			_printWhat = printWhat;
			_printPreview = printPreview;
			_showPrintDialog = showPrintDialog;
		}

		public CommandPrint(ICollection<IPrintable> printables, bool printPreview, bool showPrintDialog)
		{
			// Only the first item sets the sheet: a sheet is used as is, a range gives its
			// worksheet, and a chart gives its sheet. Any other first item throws. An empty
			// collection leaves the sheet unset, so at least one item is required.
			foreach (IPrintable printable in printables)
			{
				if (printable is ISheet)
				{
					_sheet = (ISheet)printable;
					break;
				}
				else if (printable is IRange)
				{
					_sheet = ((IRange)printable).Worksheet;
					break;
				}
				else if (printable is SpreadsheetGear.Charts.IChart)
				{
					_sheet = ((SpreadsheetGear.Charts.IChart)printable).Sheet;
					break;
				}
				else
					throw new InvalidOperationException("Invalid printable object.");
			}

			Init(_sheet.Workbook);
			_printables = printables;
			_printPreview = printPreview;
			_showPrintDialog = showPrintDialog;
		}

		public override string DisplayText
		          { get { return "Print"; } }
		public bool IsPrintPreview
		                { get { return _printPreview; } }
		public bool IsShowPrintDialog
		                { get { return _showPrintDialog; } }
		public ICollection<IPrintable> Printables
		                { get { return _printables; } }
		public PrintWhat PrintWhat
		                { get { return _printWhat; } }
		public ISheet Sheet
		                { get { return _sheet; } }
		public override CommandUndoSupport UndoSupport
		                { get { return CommandUndoSupport.Ignore; } }
	}
}
