using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Printing;

/// <summary>
/// What a print document asks of the part being printed: its workbook and workbook set, its page
/// setup, and the zoom its text is measured at.
/// </summary>
internal interface IPrintArea
{
	EvaluationContext GetWorkbook();

	int GetDpiBase();

	IWorkbookSet SheetWrapper { get; }

	IPageSetup PageSetup { get; }
}

/// <summary>
/// The job of a print document: the parts to print (ranges, worksheets, charts), each laid out on
/// pages by its page layout; it counts the pages of every part before printing, then prints them
/// one page at a time, part after part.
/// </summary>
internal class PrintJobController
{
	private readonly IRangeCursor document;
	private readonly List<PrintLayoutBase> layouts = new List<PrintLayoutBase>();
	private int current;
	private int currentPage;
	private int totalPages;

	internal PrintJobController(IRangeCursor document)
	{
		this.document = document;
	}

	/// <summary>
	/// Prints the printables given: ranges, worksheets, charts.
	/// </summary>
	internal void SetPrintables(ICollection<IPrintable> printables)
	{
		this.layouts.Clear();
		foreach (IPrintable printable in printables)
		{
			this.AddPrintable(printable);
		}
		if (this.layouts.Count == 0)
		{
			throw new ArgumentException("Nothing to print.", "printables");
		}
	}

	/// <summary>
	/// Prints a sheet's selection, the sheet, or every sheet of its workbook.
	/// </summary>
	internal void SetSheet(ISheet sheet, PrintWhat printWhat)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		this.layouts.Clear();
		switch (printWhat)
		{
		case PrintWhat.Selection:
			IWorksheet worksheet = sheet as IWorksheet;
			if (worksheet != null)
			{
				this.layouts.Add(new PrintLayoutBase.RangePrinter(worksheet.WindowInfo.RangeSelection, this.document, false));
			}
			break;
		case PrintWhat.Workbook:
			foreach (ISheet each in sheet.Workbook.Sheets)
			{
				if (each.Visible == SheetVisibility.Visible)
				{
					this.AddPrintable(each);
				}
			}
			break;
		default:
			this.AddPrintable(sheet);
			break;
		}
		if (this.layouts.Count == 0)
		{
			throw new ArgumentException("Nothing to print.", "sheet");
		}
	}

	/// <summary>
	/// A worksheet prints its print area, or else its used range from the sheet's first cell.
	/// </summary>
	private void AddPrintable(IPrintable printable)
	{
		IRange range = printable as IRange;
		if (range != null)
		{
			this.layouts.Add(new PrintLayoutBase.RangePrinter(range, this.document, false));
			return;
		}
		IChart chart = printable as IChart;
		if (chart != null)
		{
			this.layouts.Add(new PrintLayoutBase.ChartPage(chart, this.document));
			return;
		}
		IWorksheet worksheet = printable as IWorksheet;
		if (worksheet != null)
		{
			string printArea = worksheet.PageSetup.PrintArea;
			if (!string.IsNullOrEmpty(printArea))
			{
				this.layouts.Add(new PrintLayoutBase.RangePrinter(worksheet.Range[printArea], this.document, false));
			}
			else
			{
				this.layouts.Add(new PrintLayoutBase.RangePrinter(worksheet.UsedRange, this.document, true));
			}
		}
	}

	internal int GetPrintableCount()
	{
		return this.layouts.Count;
	}

	internal void SelectPrintable(int index)
	{
		this.current = index;
	}

	internal IPrintArea GetPrintArea()
	{
		return this.layouts[this.current];
	}

	internal IPrintArea GetFirstPrintArea()
	{
		return this.layouts[0];
	}

	internal IPageSetup GetPageSetup()
	{
		return this.layouts[this.current].PageSetup;
	}

	/// <summary>
	/// The number of the page being printed (1 for the first).
	/// </summary>
	internal int GetPageCount()
	{
		return this.currentPage;
	}

	/// <summary>
	/// The number of pages the whole job prints.
	/// </summary>
	internal int GetSheetCount()
	{
		return this.totalPages;
	}

	internal void OnBeginPrint()
	{
		this.current = 0;
		this.currentPage = 0;
		this.totalPages = 0;
	}

	/// <summary>
	/// Lays the selected part out on the renderer of a page, counting its pages.
	/// </summary>
	internal void Add(ShapeRenderer renderer)
	{
		PrintLayoutBase layout = this.layouts[this.current];
		layout.Begin();
		layout.RenderAll(renderer);
		this.totalPages += layout.PageCount;
	}

	/// <summary>
	/// After every part is measured: printing starts at the first page of the first part.
	/// </summary>
	internal void OnEndPrint()
	{
		for (int i = 0; i < this.layouts.Count; i++)
		{
			this.layouts[i].Begin();
		}
		this.current = 0;
		this.currentPage = 0;
		this.SkipEmpty();
	}

	private void SkipEmpty()
	{
		while (this.current < this.layouts.Count - 1 && this.layouts[this.current].PageCount == 0)
		{
			this.current++;
		}
	}

	/// <summary>
	/// Prints the next page; true when pages are left.
	/// </summary>
	internal bool OnPrintPage(ShapeRenderer renderer)
	{
		if (this.current >= this.layouts.Count)
		{
			return false;
		}
		this.currentPage++;
		bool more = this.layouts[this.current].Print(renderer);
		// The last part stays selected: the document takes the lock through it after the page.
		if (!more && this.current < this.layouts.Count - 1)
		{
			this.current++;
			this.SkipEmpty();
			more = this.layouts[this.current].PageCount > 0;
		}
		return more;
	}

	/// <summary>
	/// The job is done: the first part is selected again, as a new job starts.
	/// </summary>
	internal void OnEndPrinting()
	{
		this.current = 0;
	}
}
