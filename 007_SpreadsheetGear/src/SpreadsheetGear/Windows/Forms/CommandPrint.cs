using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Drawing.Printing;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// SpreadsheetGear.Windows.Forms.CommandPrint class.
	/// </summary>
	public class CommandPrint : SpreadsheetGear.Commands.CommandPrint
	{
		/// <summary>
		/// Create a new instance of SpreadsheetGear.Windows.Forms.CommandPrint with the specified parameters.
		/// </summary>
		/// <param name="sheet">The ISheet to print.</param>
		/// <param name="printWhat">The PrintWhat value to use when creating an <see cref="WorkbookPrintDocument"/> from the ISheet.</param>
		/// <param name="printPreview">Whether or not to show a print preview instead of going directly to the printer.</param>
		/// <param name="showPrintDialog">Whether or not to show the print dialog when going directly to the printer.</param>
		public CommandPrint(ISheet sheet, PrintWhat printWhat, bool printPreview, bool showPrintDialog)
			: base(sheet, printWhat, printPreview, showPrintDialog)
		{
		}

		/// <summary>
		/// Create a new instance of SpreadsheetGear.Windows.Forms.CommandPrint with the specified parameters.
		/// </summary>
		/// <param name="printables"><see cref="IPrintable"/>s to print.</param>
		/// <param name="printPreview">Whether or not to show a print preview instead of going directly to the printer.</param>
		/// <param name="showPrintDialog">Whether or not to show the print dialog when going directly to the printer.</param>
		public CommandPrint(ICollection<IPrintable> printables, bool printPreview, bool showPrintDialog)
			: base(printables, printPreview, showPrintDialog)
		{
		}

		/// <summary>
		/// Overridable method for creating a WorkbookPrintDocument from an ISheet and a PrintWhat.
		/// </summary>
		/// <param name="sheet">The ISheet for which a WorkbookPrintDocument is being created.</param>
		/// <param name="printWhat">The PrintWhat indicating what to print.</param>
		/// <returns>A PrintDocument to print the specified sheet.</returns>
		protected virtual PrintDocument CreatePrintDocument(ISheet sheet, PrintWhat printWhat)
		{
			// Derived classes may return a different document. Execute disposes whatever is
			// returned.
			return new WorkbookPrintDocument(sheet, printWhat);
		}

		/// <summary>
		/// Overridable method for creating a WorkbookPrintDocument from an ICollection of IPrintables.
		/// </summary>
		/// <param name="printables">The ICollection of IPrintables to print.</param>
		/// <returns>A PrintDocument to print the specified IPrintables</returns>
		protected virtual PrintDocument CreatePrintDocument(ICollection<IPrintable> printables)
		{
			return new WorkbookPrintDocument(printables);
		}

		#region Protected overrides

		/// <summary>
		/// Overridden SpreadsheetGear.Commands.Command.Execute() method.
		/// </summary>
		protected override bool Execute()
		{
			// A non-null Printables always takes priority over Sheet and PrintWhat. The document
			// is disposed once preview or printing returns.
			using (PrintDocument printDocument = 
				Printables != null ? CreatePrintDocument(Printables) : CreatePrintDocument(Sheet, PrintWhat))			
			{
				// Preview takes precedence, so IsShowPrintDialog is ignored when previewing.
				if (IsPrintPreview)
					new PrintPreviewForm { Document = printDocument }.ShowDialog();
				else if (IsShowPrintDialog)
				{
					var printDialog = new PrintDialog
					{
						Document = printDocument
					};

					// IntPtr.Size above 4 means a 64-bit process. There the legacy print dialog
					// may fail to appear, so the newer dialog style is requested.
					if (IntPtr.Size > 4)
						printDialog.UseEXDialog = true;

					// Cancelling the dialog prints nothing.
					if (printDialog.ShowDialog() == DialogResult.OK)
						printDocument.Print();
				}
				else 
					printDocument.Print();
			}

			// Returns true even when the user cancelled the dialog or closed the preview.
			return true;
		}
		#endregion
	}
}
